/*
 * Single parameterless hook that changes the status bar colour.
 */
namespace TransApp.DataManager.Interfaces
{
    public interface IStatusBarColorChange
    {
        void StatusBarColorChange();
    }
}
