/*
 * Code-behind with no logic of its own: it builds the XAML and binds it once to the injected
 * CarrierDriversListViewModel.
 */
using TransApp.Base;
using TransApp.ViewModels.CarrierPersona;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierDriversListPage : BaseContentPage
    {
        public CarrierDriversListPage(CarrierDriversListViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
