/*
 * Contract for the app's platform state: the registration's configuration values, the language
 * pack and labels, and the signed-in user's tokens, along with the calls that register, refresh or
 * clear them. SamlAuthenticator is one consumer: it reads AuthConfiguration, reads the stored
 * tokens through GetSamlData and writes new ones to SAMLData.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Model.LangPack;
using BrariNor.Xamarin.Core.Model.Registration;
using BrariNor.Xamarin.Core.Model.SAML;

namespace BrariNor.Xamarin.Core.BYPlatformServices
{
    /// <summary>
    /// The device's registration with the customer's configuration, its language pack and the
    /// signed-in user's tokens.
    /// </summary>
    public interface IBYPlatformServices
    {
        string ApiBaseUrl { get; }
        Theme AppTheme { get; }
        string CustomerKey { get; set; }
        string CustomerID { get; set; }
        bool IsRegistrationDataLoaded { get; }
        bool ForceUpdateApp { get; }
        AnalyticsConfigurations Analytics { get; }
        string AccessToken { get; }
        List<FeatureConfiguration> Features { get; }
        List<AppConfiguration> AppConfigurations { get; }
        List<ScreenConfiguration> ScreenConfigurations { get; }
        string TermsAndConditionsUrl { get; }
        string AboutUrl { get; }
        string HelpUrl { get; }
        string SupportContact { get; }
        string SupportEmail { get; }
        string SupportUrl { get; }
        string SupportContent { get; }
        string LangCode { get; }
        /// <summary>
        /// SamlAuthenticator takes its ClientId and AuthorityBase from this; the token route is
        /// AuthorityBase joined with "token".
        /// </summary>
        AuthConfiguration AuthConfiguration { get; }
        DateTime CpsTimestamp { get; }
        Dictionary<string, string> GenericKeys { get; }
        /// <summary>
        /// Settable so that SamlAuthenticator can publish tokens straight after a request; it reads
        /// them back from here after a refresh.
        /// </summary>
        SAMLResponse SAMLData { get; set; }
        string CustomerLogoUrl { get; }
        WorkflowConfigurations WorkflowConfiguration { get; }
        string CpsLocaleId { get; }
        bool MdmEnabled { get; set; }
        PushConfigurations PushConfiguration { get; }

        /// <summary>
        /// The stored tokens that SamlAuthenticator checks for expiry and for a refresh token; a
        /// null result there gives null tokens and no refresh.
        /// </summary>
        Task<SAMLResponse> GetSamlData();
        Task<string> GetAccessToken();
        Task<string> GetIdToken();
        Task<bool> RefreshAccessToken();
        void KeepDataInMemory();
        Task<RegistrationResponseModel> RefreshCpsConfiguration(string LangCode = null);
        Task<RegistrationResponseModel> PerformRegistration(string LangCode = null);
        Task<bool> CheckForNewLang(string LangCode = null);
        Task<IList<AppLabels>> GetAppLabels();
        string GetAppVersion();
        string GetAppPackageName();
        void SignOutUser();
        Task AutoUpdateCpsConfiguration();
        void ClearRegistrationData();
        Task<bool> UpdateCustomerKey();
        Task CheckAppForceUpdate();
    }
}
