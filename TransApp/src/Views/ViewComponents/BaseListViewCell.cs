using Xamarin.Forms;

namespace TransApp.Views.ViewComponents
{
    /// <summary>
    /// List cell that the pages use as the root of their item templates.
    /// </summary>
    public class BaseListViewCell : ViewCell
    {
    }
}
