/*
 * Signs users in and out through an MSAL public client built from the platform's auth
 * configuration, kept in one static property that every instance shares. GetLiamAccessToken
 * rebuilds that client, tries a silent token for the cached account whose id matches the sign-in
 * policy, and falls back to a forced interactive login when MSAL demands it. Every outcome is
 * returned in a LiamAuthResponse, with either a result or an exception set, so no error reaches
 * the caller. Logout builds the client only if none exists, removes all cached accounts, and
 * clears browser state when the system browser was used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrariNor.Xamarin.Authentication.Liam.Model;
using BrariNor.Xamarin.Core.BYPlatformServices;
using BrariNor.Xamarin.Core.DependencyInjection;
using BrariNor.Xamarin.Core.Helpers.Interfaces;
using BrariNor.Xamarin.Core.Model.Registration;
using Microsoft.Identity.Client;
using Xamarin.Essentials;

namespace BrariNor.Xamarin.Authentication.Liam
{
    /// <summary>
    /// LIAM Authenticator.
    /// </summary>
    public class LiamAuthenticator : ILiamAuthenticator
    {

        /// <summary>
        /// Gets the authentication client.
        /// </summary>
        /// <value>The authentication client.</value>
        public static IPublicClientApplication AuthenticationClient { get; private set; }

        /// <summary>
        /// Creates the client.
        /// </summary>
        private void CreateClient()
        {
            // Any failure here, including a configuration lookup error, is swallowed, so
            // AuthenticationClient keeps its previous value, possibly null, and callers then fail
            // on their first use of it.
            try
            {
                AuthConfiguration authConfiguration = IocHelper.Resolve<IBYPlatformServices>().AuthConfiguration;
                Dictionary<string, string> extraQueryParameters = new Dictionary<string, string>();
                if (authConfiguration.ExtraQueryParameters != null && authConfiguration.ExtraQueryParameters.Count > 0)
                {
                    foreach (var extraQueryParam in authConfiguration.ExtraQueryParameters)
                    {
                        // A repeated key makes Add throw, and the empty catch absorbs it, leaving
                        // the client unbuilt.
                        extraQueryParameters.Add(extraQueryParam.Key, extraQueryParam.Value);
                    }
                }

                // The authority is a plain concatenation with no separator inserted, so
                // AuthorityBase must already end where the policy name begins.
                AuthenticationClient = PublicClientApplicationBuilder.Create(authConfiguration.ClientId)
                    .WithB2CAuthority(authConfiguration.AuthorityBase + authConfiguration.PolicySignin)
                    .WithRedirectUri(authConfiguration.RedirectUri)
                    .WithExtraQueryParameters(extraQueryParameters)
                    .WithIosKeychainSecurityGroup(AppInfo.PackageName)
                    .Build();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets the liam access token.
        /// </summary>
        /// <returns>The liam access token.</returns>
        public async Task<LiamAuthResponse> GetLiamAccessToken()
        {

            AuthConfiguration authConfiguration = IocHelper.Resolve<IBYPlatformServices>().AuthConfiguration;
            LiamAuthResponse liamAuthResponse = new LiamAuthResponse();
            try
            {
                // The client is rebuilt on every call, replacing the shared static instance before
                // any account lookup.
                CreateClient();
                var accounts = await AuthenticationClient.GetAccountsAsync();
                // If no cached account matches the policy, a null account is passed, and MSAL
                // answers with MsalUiRequiredException, which leads to the interactive path.
                var authResult = await AuthenticationClient
                                     .AcquireTokenSilent(authConfiguration.Scopes, GetAccountByPolicy(accounts, authConfiguration.PolicySignin))
                                     .ExecuteAsync();
                liamAuthResponse.AuthenticationResult = authResult;
                return liamAuthResponse;
            }
            catch (MsalUiRequiredException)
            {
                // The interactive attempt has its own try, so any exception it throws is placed
                // on the response instead of reaching the caller.
                try
                {
                    // The window comes from LiamInitilizer.Init, so Init must run before an
                    // interactive login; ForceLogin makes the user enter credentials even when a
                    // session exists.
                    var authResult = await AuthenticationClient
                                          .AcquireTokenInteractive(authConfiguration.Scopes)
                                          .WithPrompt(Prompt.ForceLogin)
                                          .WithParentActivityOrWindow(LiamInitilizer.RootViewController)
                                          .WithUseEmbeddedWebView(authConfiguration.UseEmbeddedWebView)
                                          .ExecuteAsync()
                                          .ConfigureAwait(true);

                    liamAuthResponse.AuthenticationResult = authResult;
                    return liamAuthResponse;
                }
                catch (Exception ex)
                {
                    liamAuthResponse.Exception = ex;
                    return liamAuthResponse;
                }
            }
            catch (MsalException ex)
            {
                // Other MSAL failures, for example network or configuration errors during the
                // silent attempt, are returned without logging.
                liamAuthResponse.Exception = ex;
                return liamAuthResponse;
            }
            catch (Exception ex)
            {
                // Only this catch writes to the console; the error is still returned rather than
                // thrown.
                System.Console.WriteLine($"Exception in GetLiamAccessToken: {ex.Message}");
                liamAuthResponse.Exception = ex;
                return liamAuthResponse;
            }


        }

        /// <summary>
        /// Gets the account by policy.
        /// </summary>
        /// <returns>The account by policy.</returns>
        /// <param name="accounts">Accounts.</param>
        /// <param name="policy">Policy.</param>
        private IAccount GetAccountByPolicy(IEnumerable<IAccount> accounts, string policy)
        {
            foreach (var account in accounts)
            {
                // Only the segment before the first dot is checked: an ObjectId of
                // "abc-b2c_1_signin.tenant" with policy "B2C_1_SignIn" gives "abc-b2c_1_signin",
                // which ends with "b2c_1_signin" and matches. Only the policy is lowercased, so
                // uppercase letters in the id prevent a match.
                var userIdentifier = account.HomeAccountId.ObjectId.Split('.')[0];
                if (userIdentifier.EndsWith(policy.ToLower())) return account;
            }

            // No match, or an empty account list, yields null for the silent request.
            return null;
        }

        /// <summary>
        /// Logout user session.
        /// </summary>
        /// <returns>The user.</returns>
        public async Task Logout()
        {
            try
            {
                var preferences = IocHelper.Resolve<IBYPlatformServices>();
                if (AuthenticationClient == null)
                {
                    CreateClient();
                }
                var accounts = await AuthenticationClient.GetAccountsAsync();
                // The account list is fetched again after each removal, and the loop ends only
                // when the cache reports no accounts.
                while (accounts.Any())
                {
                    await AuthenticationClient.RemoveAsync(accounts.FirstOrDefault());
                    accounts = await AuthenticationClient.GetAccountsAsync();
                }
                // Cookie clearing and the single-logout page apply only when sign-in used the
                // system browser, whose session outlives the removed accounts.
                if (!preferences.AuthConfiguration.UseEmbeddedWebView)
                {
                    //We need this to properly clear the session. Even removing user doesn't clear the session.
                    IocHelper.Resolve<INativeHelpers>()?.ClearBrowserCookies();
                    if (!string.IsNullOrEmpty(preferences.AuthConfiguration.SingleLogoutUrl)) // Authenticator Specific
                    {
                        await Browser.OpenAsync(preferences.AuthConfiguration.SingleLogoutUrl, BrowserLaunchMode.SystemPreferred);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logout never throws; any failure is only written to the console.
                System.Console.WriteLine("Logout Exception:: " + ex.Message);

            }

        }
    }
}
