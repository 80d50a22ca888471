namespace LorleVo.Models
{
    /// <summary>
    /// Bottom bar menu item.
    /// </summary>
    public interface IBottomBarMenuModel
    {
        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>The icon.</value>
        string Icon { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        string Title { get; set; }
        /// <summary>
        /// Held as text, not a number, so a badge may show any label; empty or null handling is
        /// left to the implementer.
        /// </summary>
        string Badge { get; set; }

    }
}
