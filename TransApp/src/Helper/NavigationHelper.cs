/*
 * Resets or trims the app's Xamarin.Forms navigation stack. The two reset methods resolve a fresh
 * page from the IoC container and insert it beneath the current bottom of App.Navigation's stack.
 * They then call PopToRootAsync without animation, so that page becomes the only one left.
 * PopToPageInStack instead removes the pages between a target and the top, then pops once.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System.Linq;
using System.Threading.Tasks;
using TransApp;
using TransApp.Views;
using TransApp.Views.Pages;
using Xamarin.Forms;

namespace TransApp.Helper
{
    public static class NavigationHelper
    {
        public static async Task RemoveAllPages_And_NavigateToLoginPage()
        {
            // Either SSO flag selects the SSO login page as App.HomePage, while the page placed at
            // the root of the stack is the splash page.
            if (App.IsLiamSSOEnabled || App.IsSamlSSOEnabled)
            {
                App.HomePage = IocHelper.Resolve<SSOLoginPage>();
            }
            else
            {
                App.HomePage = IocHelper.Resolve<LoginPage>();
            }

            var rootSplashPage = IocHelper.Resolve<SplashPage>();
            // InsertPageBefore needs an existing page to anchor on, so an empty stack gets the
            // splash page pushed instead.
            if (App.Navigation.Navigation.NavigationStack.Count > 0)
            {
                App.Navigation.Navigation.InsertPageBefore(rootSplashPage, App.Navigation.Navigation.NavigationStack[0]);
            }
            else
            {
                await App.Navigation.Navigation.PushAsync(rootSplashPage);
            }

            // Pop to root page.
            await App.navigationService.PopToRootAsync(false);
        }

        public static async Task RemoveAllPages_And_NavigateToLandingPage()
        {
            var rootpage = IocHelper.Resolve<LandingPage>();
            // Index 0 is the current root, so inserting before it makes the landing page the new
            // root that PopToRootAsync keeps.
            App.Navigation.Navigation.InsertPageBefore(rootpage, App.Navigation.Navigation.NavigationStack[0]);
            // Pop to root page.
            await App.navigationService.PopToRootAsync(false);
        }

        public static async Task PopToPageInStack(Page page, object param = null)
        {
            // Matches by page type rather than by reference, and LastOrDefault picks the instance
            // nearest the top.
            var pageToPop = App.Navigation.Navigation.NavigationStack.Where(x => x.GetType() == page.GetType()).LastOrDefault();
            if (pageToPop != null)
            {
                var index = GenericHelper.IndexOf(App.Navigation.Navigation.NavigationStack, pageToPop);
                var count = App.Navigation.Navigation.NavigationStack.Count;
                var stack = App.Navigation.Navigation.NavigationStack;
                // Starting at count - 2 leaves the top page for PopAsync, and counting down keeps
                // the remaining indexes from shifting. For example, with 5 pages and a match at
                // index 1, indexes 3 and 2 are removed, leaving [0,1,4], and the pop then leaves
                // [0,1].
                for (int i = count - 2; i > index; i--)
                {
                    App.Navigation.Navigation.RemovePage(stack[i]);
                }
                await App.navigationService.PopAsync();
            }
            else
            {
                // No page of that type is on the stack, so the given page is pushed with param;
                // param is only used on this path.
                await App.navigationService.PushAsync(page, param);
            }
        }
    }
}
