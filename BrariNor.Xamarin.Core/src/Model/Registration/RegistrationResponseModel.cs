/*
 * Models the customer configuration that registration returns. It is a BaseResult with added
 * fields for identity, base address, logo, last update, theme, language pages, sign-in, analytics,
 * features, apps, screens, workflow pages, push and free-form settings. The nested classes are
 * plain property bags, and four of them declare no members, so they hold no values.
 */
using System;
using System.Collections.Generic;
using BrariNor.Xamarin.Core.ApiService.ClientApis.Paylods;

namespace BrariNor.Xamarin.Core.Model.Registration
{
    /// <summary>
    /// The customer's configuration as the registration server returns it.
    /// </summary>
    public class RegistrationResponseModel : BaseResult
    {
        public string Code { get; set; }
        public string CustomerId { get; set; }
        /// <summary>
        /// Kept as a string, so this model neither checks nor parses the address.
        /// </summary>
        public string BaseURI { get; set; }
        public string CustomerLogo { get; set; }
        public DateTime Updated { get; set; }
        public Theme Theme { get; set; }
        public Langs Langs { get; set; }
        public AuthConfiguration AuthConfiguration { get; set; }
        public AnalyticsConfigurations AnalyticsConfigurations { get; set; }
        /// <summary>
        /// The three lists have no initializer and stay null until assigned, so readers must handle
        /// null as well as empty.
        /// </summary>
        public List<FeatureConfiguration> FeatureConfigurations { get; set; }
        public List<AppConfiguration> AppConfigurations { get; set; }
        public List<ScreenConfiguration> ScreenConfigurations { get; set; }
        public WorkflowConfigurations WorkflowConfigurations { get; set; }
        public PushConfigurations PushConfigurations { get; set; }
        /// <summary>
        /// Free-form string pairs; this model does not fix which keys it may hold.
        /// </summary>
        public Dictionary<string, string> GenericConfigurations { get; set; }
    }

    public class Theme
    {
        /// <summary>
        /// Every colour is a string, and each one except PrimaryColorLight has a matching
        /// ...Brightness string beside it.
        /// </summary>
        public string PrimaryColor { get; set; }
        public string PrimaryColorLight { get; set; }
        public string PrimaryColorBrightness { get; set; }
        public string AccentColor { get; set; }
        public string AccentColorBrightness { get; set; }
        public string BackgroundColor { get; set; }
        public string BackgroundColorBrightness { get; set; }
        public string CardColor { get; set; }
        public string CardColorBrightness { get; set; }
        public string ErrorColor { get; set; }
        public string ErrorColorBrightness { get; set; }
    }

    /// <summary>
    /// Language of the registration and the customer's pages in it.
    /// </summary>
    public class Langs
    {
        public string LangId { get; set; }
        public string LangCode { get; set; }
        public string Tos { get; set; }
        public string About { get; set; }
        public string HelpURI { get; set; }
        public string SupportContact { get; set; }
        public string SupportEmail { get; set; }
        public string SupportURI { get; set; }
        public string SupportContent { get; set; }
    }

    /// <summary>
    /// Sign-in settings; Type is LIAM, SAML or OAUTH.
    /// </summary>
    public class AuthConfiguration
    {
        public string Type { get; set; }
        public bool Enabled { get; set; }
        public string ClientId { get; set; }
        public string AuthorityBase { get; set; }
        public string PolicySignin { get; set; }
        public string RedirectUri { get; set; }
        public string SingleLogoutUrl { get; set; }
        /// <summary>
        /// Null until set; any sequence of strings is accepted, not only a list.
        /// </summary>
        public IEnumerable<string> Scopes { get; set; }
        public bool UseEmbeddedWebView { get; set; }
        public Dictionary<string, string> ExtraQueryParameters { get; set; }
    }

    public class AnalyticsConfigurations
    {
    }

    public class FeatureConfiguration
    {
    }

    public class AppConfiguration
    {
    }

    public class ScreenConfiguration
    {
    }

    public class WorkflowConfigurations
    {
        /// <summary>
        /// Each page is described by its own string-to-string dictionary, and its keys are not
        /// fixed here.
        /// </summary>
        public List<Dictionary<string, string>> WebviewPages { get; set; }
    }

    public class PushConfigurations
    {
        /// <summary>
        /// False unless set to true.
        /// </summary>
        public bool IsEnabled { get; set; }
    }
}
