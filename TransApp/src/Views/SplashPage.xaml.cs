/*
 * Splash screen that, when it appears and only if registration data is loaded, records whether
 * LIAM or SAML single sign-on is enabled, applies the theme and localization strings, opens the
 * local database and requests push notification setup. It then queues navigation on the main
 * thread to the stored home page, the SSO login page or the plain login page. The API manager is
 * resolved only after that navigation has been queued.
 */
using System;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.BYPlatformServices;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.DataManager.LocalDB;
using TransApp.Helper;
using TransApp.Utility.RestServices;
using TransApp.Views.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashPage : ContentPage
    {
        /// <summary>
        /// Set in OnAppearing and read by HandleConfigurations, so it must be resolved before that
        /// method runs.
        /// </summary>
        IBYPlatformServices platformServices;
        public SplashPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            platformServices = IocHelper.Resolve<IBYPlatformServices>();
            if (platformServices != null)
            {
                if (platformServices.IsRegistrationDataLoaded)
                {
                    // At most one flag is assigned per appearance; the other keeps whatever value
                    // it already had.
                    if (GenericHelper.AreEqual(platformServices.AuthConfiguration?.Type, Config.LIAM))
                    {
                        App.IsLiamSSOEnabled = platformServices.AuthConfiguration.Enabled;
                    }
                    else if (GenericHelper.AreEqual(platformServices.AuthConfiguration?.Type, Config.SAML))
                    {
                        App.IsSamlSSOEnabled = platformServices.AuthConfiguration.Enabled;
                    }
                    await HandleConfigurations();


                    App.APIManager = IocHelper.Resolve<IApiManager>();
                }
            }
        }

        private async Task HandleConfigurations()
        {
            try
            {
                if (platformServices.IsRegistrationDataLoaded)
                {
                    App.SetApplicationTheme(platformServices);
                    await App.UpdateLocalizationStrings(platformServices);

                    new SQLiteDatabase();

                    MessagingCenter.Send(this, "InitilizePushNotificationService");
                }
            }
            catch (Exception) { }



            // This runs even when a configuration step throws, because the empty catch above
            // swallows the exception.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // A stored home page takes priority over both login pages.
                if (App.HomePage != null)
                    await App.navigationService.PushAsync(App.HomePage, App.HomePageParams);
                else
                {
                    if (App.IsLiamSSOEnabled || App.IsSamlSSOEnabled)
                    {
                        if (!App.IsInSSOPage)
                        {
                            // Set before the push so a repeated OnAppearing does not push a second
                            // SSO page.
                            App.IsInSSOPage = true;
                            await App.navigationService.PushAsync(IocHelper.Resolve<SSOLoginPage>(), null);
                        }
                    }
                    else
                        await App.navigationService.PushAsync(IocHelper.Resolve<LoginPage>(), null);
                }
            });
        }
    }
}
