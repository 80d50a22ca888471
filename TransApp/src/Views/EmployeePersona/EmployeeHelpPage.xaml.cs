/*
 * Points a shared web view model at the platform services' help URL and gives it the localized
 * help title.
 */
using BrariNor.Xamarin.Core.BYPlatformServices;
using TransApp.Base;
using TransApp.Localization;
using TransApp.ViewModels;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeHelpPage : BaseContentPage
    {
        /// <summary>
        /// Shows the help address that the registration gave.
        /// </summary>
        public EmployeeHelpPage(WebViewViewModel viewModel, IBYPlatformServices platformServices)
        {
            InitializeComponent();
            // Url and Title are set before BindingContext, so the page's bindings read the help
            // address and title when they first attach.
            viewModel.Url = platformServices.HelpUrl;
            viewModel.Title = TransportResource.Rx("UserProfile_Help");
            BindingContext = viewModel;
        }
    }
}
