using BrariNor.Xamarin.Core;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Services.Interfaces;
using Xamarin.Forms;

namespace TransApp.Services
{
    /// <summary>
    /// Page navigation on the app's navigation page. A pushed page's view model gets the push
    /// parameter in NavigatedTo; the view model of the page shown again after any pop (the back
    /// button's too) gets the parameter its page was pushed with in PopTo.
    /// </summary>
    public class NavigationService : INavigationService
    {
        private readonly ConditionalWeakTable<Page, object> _parameters = new ConditionalWeakTable<Page, object>();

        public NavigationService()
        {
            PlatformCore.Navigation.Popped += (sender, e) => NotifyPageShownAgain();
            PlatformCore.Navigation.PoppedToRoot += (sender, e) => NotifyPageShownAgain();
        }

        private static INavigation Navigation => PlatformCore.Navigation.Navigation;

        public async Task PushAsync(Page page, object param = null)
        {
            _parameters.Remove(page);
            _parameters.Add(page, param);
            await Navigation.PushAsync(page);
            (page.BindingContext as BaseViewModel)?.NavigatedTo(param);
        }

        public Task PopAsync()
        {
            return PopAsync(true);
        }

        public async Task PopAsync(bool animated)
        {
            await Navigation.PopAsync(animated);
        }

        public async Task PopToRootAsync(bool animated = false)
        {
            if (Navigation.NavigationStack.Count > 1)
            {
                await Navigation.PopToRootAsync(animated);
            }
        }

        private void NotifyPageShownAgain()
        {
            var page = PlatformCore.Navigation.CurrentPage;
            if (page?.BindingContext is BaseViewModel viewModel)
            {
                _parameters.TryGetValue(page, out var param);
                viewModel.PopTo(param);
            }
        }
    }
}
