/*
 * Signs the user in through the LIAM authenticator: when connected, it fetches an access token,
 * saves it in shared preferences, copies it to App.AccessToken, then has the resolved
 * LoginViewModel load the user's persona.
 */
using System;
using System.Threading.Tasks;
using BrariNor.Xamarin.Authentication.Liam;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using Xamarin.Essentials;

namespace TransApp.ViewModels
{
    public class OAuthLoginViewModel : BaseViewModel
    {
        /// <summary>
        /// The oauth login viewmodel
        /// </summary>
        public OAuthLoginViewModel()
        {
        }

        /// <summary>
        /// Performs authentication to LIAM as Asynchronous.
        /// </summary>
        public async Task OnOAuthSignIn()
        {
            try
            {
                // When offline, the alert is shown, no token is requested and IsBusy stays
                // unchanged.
                if (!App.IsConnected)
                {
                    App.DisplayNotConnectedAlert();
                    return;
                }
                IsBusy = true;
                var result = await IocHelper.Resolve<ILiamAuthenticator>().GetLiamAccessToken();
                IsBusy = false;

                // A null AuthenticationResult or an empty token ends the call without storing
                // anything or loading the persona.
                if (!string.IsNullOrEmpty(result.AuthenticationResult?.AccessToken))
                {
                    App.SharedPreferences.Set("AccessToken", result.AuthenticationResult.AccessToken, true);
                    App.AccessToken = App.SharedPreferences.Get("AccessToken", "", true);
                    await IocHelper.Resolve<LoginViewModel>().GetLoggedInUserPersona(null);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the persona lookup, clears the busy flag
                // before OnOAuthException handles it.
                IsBusy = false;
                await OnOAuthException(ex);
            }
        }
    }
}
