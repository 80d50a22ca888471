// Stand-in for Rg.Plugins.Popup.Pages.PopupPage (package Rg.Plugins.Popup): a page shown above the
// current page through PopupNavigation.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}
