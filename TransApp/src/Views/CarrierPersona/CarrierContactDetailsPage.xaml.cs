/*
 * Code-behind that builds the contact details XAML and binds it to the injected
 * ContactDetailsBaseViewModel; the page adds no logic of its own.
 */
using TransApp.Base;
using TransApp.ViewModels.Common;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierContactDetailsPage : BaseContentPage
    {
        public CarrierContactDetailsPage(ContactDetailsBaseViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
