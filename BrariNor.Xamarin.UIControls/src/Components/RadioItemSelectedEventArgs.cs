/*
 * Carries the chosen radio item's text to event handlers as standard EventArgs data.
 */
namespace LorleVo.Components
{
    using System;

    public class RadioItemSelectedEventArgs : EventArgs
    {
        // Constructor
        public RadioItemSelectedEventArgs(string selectedItem)
        {
            // Stored as given without a null check; the private setter keeps it unchanged
            // afterwards.
            this.SelectedItem = selectedItem;
        }

        // Public Members
        public string SelectedItem { get; private set; }
    }
}
