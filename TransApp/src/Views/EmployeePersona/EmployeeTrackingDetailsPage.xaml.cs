/*
 * Loads the page's XAML layout, compiled at build time, and makes the
 * EmployeeTrackingDetailsViewModel passed to the constructor the binding context.
 */
using TransApp.Base;
using TransApp.ViewModels.EmployeePersona;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeTrackingDetailsPage : BaseContentPage
    {
        public EmployeeTrackingDetailsPage(EmployeeTrackingDetailsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
