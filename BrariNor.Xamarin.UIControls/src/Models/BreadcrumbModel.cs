namespace LorleVo.Models
{
    /// <summary>
    /// One step of a BreadcrumbComponent.
    /// </summary>
    public class BreadcrumbModel
    {
        public string Title { get; set; }
    }
}
