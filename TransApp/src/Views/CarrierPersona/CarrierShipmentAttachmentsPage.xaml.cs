/*
 * Builds the shipment attachments XAML and binds it to EmployeeEntityAttachmentsViewModel, the
 * same view model the stop attachments page uses.
 */
using TransApp.Base;
using TransApp.ViewModels.EmployeePersona;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierShipmentAttachmentsPage : BaseContentPage
    {
        public CarrierShipmentAttachmentsPage(EmployeeEntityAttachmentsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
