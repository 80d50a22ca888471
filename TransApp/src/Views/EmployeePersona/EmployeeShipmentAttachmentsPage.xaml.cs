/*
 * Loads the page's XAML layout, compiled at build time, and makes the
 * EmployeeEntityAttachmentsViewModel passed to the constructor the binding context.
 */
using TransApp.Base;
using TransApp.ViewModels.EmployeePersona;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeShipmentAttachmentsPage : BaseContentPage
    {
        public EmployeeShipmentAttachmentsPage(EmployeeEntityAttachmentsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
