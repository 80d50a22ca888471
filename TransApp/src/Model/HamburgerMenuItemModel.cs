/*
 * Settable data holder behind IHamburgerMenuItem, carrying an image source, a menu label and an
 * automation ID.
 */
using TransApp.DataManager.Interfaces;

namespace TransApp.Model
{
    public class HamburgerMenuItemModel : IHamburgerMenuItem
    {
        public string ImageSource { get; set; }

        public string MenuItem { get; set; }

        public string AutomationID { get; set; }
    }
}
