using System;

namespace TransApp.Model
{
    /// <summary>
    /// One row of a bottom popup menu: its icon, its label and what a tap does.
    /// </summary>
    public class PopupListItem
    {
        public string IconResource { get; set; }
        public string Name { get; set; }

        public event EventHandler Clicked;

        /// <summary>
        /// Called by the popup when the row is tapped.
        /// </summary>
        public void OnClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
