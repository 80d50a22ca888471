namespace LorleVo.Components.BaseComponents
{
    /// <summary>
    /// Base view for all the BY controls
    /// </summary>
    public interface IBaseView
    {
        /// <summary>
        /// Context
        /// </summary>
        /// <value>The context.</value>
        object Context { get; set; }
    }
}
