/*
 * Page stack navigation: pop, pop to root (not animated by default), or push a page with an
 * optional parameter.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TransApp.Services.Interfaces
{
    public interface INavigationService
    {
        Task PopAsync(bool animated);
        Task PopAsync();
        Task PopToRootAsync(bool animated = false);
        Task PushAsync(Page page, object param = null);
    }
}
