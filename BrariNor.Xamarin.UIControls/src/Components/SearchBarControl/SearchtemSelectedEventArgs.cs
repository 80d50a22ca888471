/*
 * Event data carrying the selected search item as a string, set once at construction.
 */
using System;

namespace LorleVo.Components.SearchBarControl
{
    public class SearchtemSelectedEventArgs : EventArgs
    {
        public SearchtemSelectedEventArgs(string selectedItem)
        {
            SelectedItem = selectedItem;
        }

        public string SelectedItem { get; private set; }
    }
}
