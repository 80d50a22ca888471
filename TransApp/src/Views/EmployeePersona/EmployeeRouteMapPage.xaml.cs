/*
 * Loads the page's XAML layout, compiled at build time, and makes the EmployeeRouteMapViewModel
 * passed to the constructor the binding context.
 */
using TransApp.Base;
using TransApp.ViewModels.EmployeePersona;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeRouteMapPage : BaseContentPage
    {
        public EmployeeRouteMapPage(EmployeeRouteMapViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
