/*
 * Settable image source, label text and automation ID for one menu entry.
 */
namespace TransApp.DataManager.Interfaces
{
    public interface IHamburgerMenuItem
    {
        string ImageSource { get; set; }
        string MenuItem { get; set; }
        string AutomationID { get; set; }
    }
}
