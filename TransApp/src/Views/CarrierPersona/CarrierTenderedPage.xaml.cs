/*
 * Builds the carrier tendered page from its compiled XAML and binds it to the supplied view model.
 */
#pragma warning disable CS1591

namespace TransApp.Views.CarrierPersona {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CarrierTenderedPage : global::Xamarin.Forms.ContentPage {
        
        public CarrierTenderedPage(global::TransApp.ViewModels.CarrierPersona.CarrierTenderedViewModel viewModel) {
            // When App.IsTestProject is set, neither XAML loading nor binding happens, so the page
            // stays empty and unbound.
            if (!global::TransApp.App.IsTestProject)
            {
                this.InitializeComponent();
                this.BindingContext = viewModel;
            }
        }
    }
}
