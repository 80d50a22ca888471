using LorleVo.SolneTra;
using System;

namespace LorleVo.SolneTra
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
