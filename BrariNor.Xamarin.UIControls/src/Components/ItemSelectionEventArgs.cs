using LorleVo.Components;
using System;

namespace LorleVo.Components
{
    /// <summary>
    /// Carries the chosen entry and its text.
    /// </summary>
    public class ItemSelectionEventArgs : EventArgs
    {
        public string SelectedItemText { get; set; }
        public ListItem SelectedItem { get; set; }
    }
}
