/*
 * Code-behind that builds the stop details XAML and binds it to the injected
 * CarrierStopDetailsViewModel; the page has no logic of its own.
 */
using TransApp.Base;
using TransApp.ViewModels.CarrierPersona;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierStopDetailsPage : BaseContentPage
    {
        public CarrierStopDetailsPage(CarrierStopDetailsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
