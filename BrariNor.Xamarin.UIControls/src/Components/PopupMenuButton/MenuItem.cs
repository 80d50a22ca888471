namespace LorleVo.Components.PopupMenuButton
{
    /// <summary>
    /// One entry of a PopupMenuButtonComponent; a ReadOnly entry is shown but can't be chosen.
    /// </summary>
    public class MenuItem
    {
        public string Text { get; set; }

        public bool ReadOnly { get; set; }
    }
}
