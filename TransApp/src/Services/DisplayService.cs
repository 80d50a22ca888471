using BrariNor.Xamarin.Core;
using System.Linq;
using System.Threading.Tasks;
using TransApp.DependencyServices;
using TransApp.Services.Interfaces;
using Xamarin.Forms;

namespace TransApp.Services
{
    /// <summary>
    /// Shows alerts on the page the user sees (the top modal page, else the current page of the
    /// app's navigation) and toasts through the platform's IMessageService.
    /// </summary>
    public class DisplayService : IDisplayService
    {
        private const string DefaultButton = "OK";

        public void ShowAlert(string Title = null, string Message = null, string Button = null)
        {
            var page = CurrentPage;
            if (page != null)
            {
                Device.BeginInvokeOnMainThread(async () => await page.DisplayAlert(Title, Message, Button ?? DefaultButton));
            }
        }

        public Task<bool> ShowYesOrNoAlert(string Title = null, string Message = null, string Yesbutton = null, string NoButton = null)
        {
            return Ask(Title, Message, Yesbutton, NoButton);
        }

        /// <summary>
        /// With no Yes button only the No button shows, and the answer is false.
        /// </summary>
        public Task<bool> ShowOkAlert(string Title = null, string Message = null, string Yesbutton = null, string NoButton = null)
        {
            return Ask(Title, Message, Yesbutton, NoButton);
        }

        public void ShowToast(string Message = null)
        {
            DependencyService.Get<IMessageService>()?.ShowShortToastMessage(Message);
        }

        private static Task<bool> Ask(string title, string message, string accept, string cancel)
        {
            var page = CurrentPage;
            if (page == null)
            {
                return Task.FromResult(false);
            }
            return Device.InvokeOnMainThreadAsync(() => page.DisplayAlert(title, message, accept, cancel ?? DefaultButton));
        }

        private static Page CurrentPage
        {
            get
            {
                var navigation = PlatformCore.Navigation;
                var modal = navigation.Navigation.ModalStack.LastOrDefault();
                return modal ?? navigation.CurrentPage ?? Application.Current?.MainPage;
            }
        }
    }
}
