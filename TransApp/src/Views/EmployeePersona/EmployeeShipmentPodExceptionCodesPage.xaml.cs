/*
 * Xamarin.Forms page that, outside test runs, loads its compiled XAML and binds to the view model
 * passed into its constructor.
 */
using TransApp.ViewModels.EmployeePersona;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeShipmentPodExceptionCodesPage : ContentPage
    {
        public EmployeeShipmentPodExceptionCodesPage(EmployeeShipmentPodExceptionCodeViewModel viewModel)
        {
            // When App.IsTestProject is true, both steps are skipped, leaving the page with no
            // loaded XAML and no binding context.
            if (!App.IsTestProject)
            {
                InitializeComponent();
                BindingContext = viewModel;
            }
        }
    }
}
