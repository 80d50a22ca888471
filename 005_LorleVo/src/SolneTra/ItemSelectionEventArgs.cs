using LorleVo.SolneTra;
using System;

namespace LorleVo.SolneTra
{
    /// <summary>
    /// Carries the chosen entry's text and the chosen component.
    /// </summary>
    public class ItemSelectionEventArgs : EventArgs
    {
        public string SelectedItemText { get; set; }
        public ListItemControl.ListItemComponent SelectedItem { get; set; }
    }
}
