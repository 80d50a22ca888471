/*
 * Code-behind that builds the tracking details XAML and binds it to the injected
 * CarrierTrackingDetailsViewModel, with no logic of its own.
 */
using TransApp.Base;
using TransApp.ViewModels.CarrierPersona;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierTrackingDetailsPage : BaseContentPage
    {
        public CarrierTrackingDetailsPage(CarrierTrackingDetailsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
