/*
 * Code-behind that builds the stop map XAML and binds it to the injected CarrierStopMapViewModel,
 * with no logic of its own.
 */
using TransApp.Base;
using TransApp.ViewModels.CarrierPersona;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierStopMapPage : BaseContentPage
    {
        public CarrierStopMapPage(CarrierStopMapViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
