namespace LorleVo
{
    /// <summary>
    /// The library's entry point, obtained through CrossLorleVo.Current.
    /// </summary>
    public interface ILorleVo
    {
    }
}
