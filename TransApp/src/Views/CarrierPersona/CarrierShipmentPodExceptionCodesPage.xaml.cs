/*
 * Code-behind that builds the shipment exception codes XAML and binds it to the injected
 * CarrierShipmentPodExceptionCodeViewModel, with no logic of its own.
 */
using TransApp.Base;
using TransApp.ViewModels.CarrierPersona;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierShipmentPodExceptionCodesPage : BaseContentPage
    {
        public CarrierShipmentPodExceptionCodesPage(CarrierShipmentPodExceptionCodeViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
