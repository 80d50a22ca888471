/*
 * Code-behind that builds the route map XAML and binds it to the injected
 * CarrierRouteMapViewModel; it has no logic of its own.
 */
using TransApp.Base;
using TransApp.ViewModels.CarrierPersona;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierRouteMapPage : BaseContentPage
    {
        public CarrierRouteMapPage(CarrierRouteMapViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
