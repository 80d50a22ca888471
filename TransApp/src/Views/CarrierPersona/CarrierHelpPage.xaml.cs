/*
 * Shows a web page inside the app, using the help address from the platform services and the
 * localized help title.
 */
using BrariNor.Xamarin.Core.BYPlatformServices;
using TransApp.Base;
using TransApp.Localization;
using TransApp.ViewModels;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierHelpPage : BaseContentPage
    {
        /// <summary>
        /// Shows the help address that the registration gave.
        /// </summary>
        public CarrierHelpPage(WebViewViewModel viewModel, IBYPlatformServices platformServices)
        {
            InitializeComponent();
            // Url and Title are set before the view model becomes the binding context, so the
            // first binding pass already reads both.
            viewModel.Url = platformServices.HelpUrl;
            viewModel.Title = TransportResource.Rx("UserProfile_Help");
            BindingContext = viewModel;
        }
    }
}
