/*
 * Code-behind that builds the exception codes XAML and binds it to the injected
 * CarrierPodExceptionCodeViewModel; it holds no other logic.
 */
using TransApp.Base;
using TransApp.ViewModels.CarrierPersona;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierPodExceptionCodesPage : BaseContentPage
    {
        public CarrierPodExceptionCodesPage(CarrierPodExceptionCodeViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
