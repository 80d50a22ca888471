/*
 * Code-behind that builds the ETA update XAML and binds it to the injected UpdateEtaViewModel; it
 * has no logic of its own.
 */
using TransApp.Base;
using TransApp.ViewModels;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierUpdateETAPage : BaseContentPage
    {
        public CarrierUpdateETAPage(UpdateEtaViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
