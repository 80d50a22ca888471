/*
 * Builds the web view source for the terms and conditions page from the platform services setting
 * when the view model is created. A value that begins with "http" is loaded as a URL. Any other
 * value is treated as inline HTML after all backslashes are removed. If an exception is thrown, it
 * is logged and the busy flag is cleared.
 */
using BrariNor.Xamarin.Core.BYPlatformServices;
using BrariNor.Xamarin.Core.DependencyInjection;
using System;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// Class holding the Terms and Condition data
    /// </summary>
    public class TermsAndConditionViewModel : BaseViewModel
    {
        private WebViewSource _termsConditionSource;
        private string _pageTitle;

        /// <summary>
        /// property holding terms and condition
        /// </summary>
        public WebViewSource TermsAndConditionSource
        {
            get => _termsConditionSource;
            set
            {
                SetProperty(ref _termsConditionSource, value);
            }
        }

        /// <summary>
        /// property holding terms and condition page title
        /// </summary>
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                SetProperty(ref _pageTitle, value);
            }
        }

        /// <summary>
        /// Constructor to read Terms nad Condition from settings
        /// </summary>
        public TermsAndConditionViewModel()
        {
            try
            {
                IsBusy = true;
                PageTitle = TransportResource.Rx("Terms_Title");
                IBYPlatformServices platformServices = IocHelper.Resolve<IBYPlatformServices>();
                if (platformServices.TermsAndConditionsUrl.TrimStart().StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    TermsAndConditionSource = new UrlWebViewSource { Url = platformServices.TermsAndConditionsUrl };
                }
                else
                {
                    // Backslashes are removed so that escaped markup can be rendered; for example,
                    // <p class=\"x\"> becomes <p class="x">.
                    var controlUrl = platformServices.TermsAndConditionsUrl.Replace("\\", string.Empty);
                    HtmlWebViewSource url = new HtmlWebViewSource
                    {
                        Html = controlUrl
                    };
                    TermsAndConditionSource = url;
                }
                // All of this work is synchronous, so IsBusy is true only for the length of the
                // constructor.
                IsBusy = false;

            }
            catch (Exception ex)
            {
                GenericHelper.LogExceptionInAppCenter(ex);
                IsBusy = false;
            }

        }
    }
}
