using System;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Localization;
using TransApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views
{
    /// <summary>
    /// WebView For Specific URL.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebviewPage : ContentPage
    {
        /// <summary>
        /// The 'viewModel' field
        /// </summary>
        private WebViewViewModel viewModel;


        /// <summary>
        /// Initializes a new instance of the <see cref="WebviewPage"/> class.
        /// </summary>
        /// <param name="url">The URL string.</param>
        /// <param name="pageHeader">The Header.</param>
        public WebviewPage(string url, string pageHeader)
        {
            this.InitializeComponent();
            this.BindingContext = this.viewModel = IocHelper.Resolve<WebViewViewModel>();
            this.viewModel.Url = url;
            // GetResource returning null or empty means no translation exists, so the raw header
            // becomes the title; a missing key never leaves the title blank.
            string pageTitle = string.IsNullOrEmpty(TransportResource.GetResource(pageHeader)) ? pageHeader : TransportResource.GetResource(pageHeader);
            this.viewModel.Title = pageTitle;
            // Busy stays true from construction until the first Navigated event, so the loading
            // view covers the page while cookies are fetched and the page loads.
            this.viewModel.IsBusy = true;
            SetView();
        }


        /// <summary>
        /// Sets the view.
        /// </summary>
        public async void SetView()
        {
            // Navigated is subscribed only after GetCookies completes, so a navigation finishing
            // earlier would not clear IsBusy.
            await this.viewModel.GetCookies();
            this.cookieWebView.Navigated += CookieWebView_Navigated;
        }

        /// <summary>
        /// Cookies the web view navigated.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args.</param>
        private void CookieWebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            this.viewModel.IsBusy = false;
        }
    }
}
