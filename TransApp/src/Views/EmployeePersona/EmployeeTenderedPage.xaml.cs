using TransApp.ViewModels.EmployeePersona;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeTenderedPage : ContentPage
    {
        public EmployeeTenderedPage(EmployeeTenderedViewModel viewModel)
        {
            // In test projects the XAML stays unloaded and the view model unbound, leaving an
            // empty page.
            if (!App.IsTestProject)
            {
                InitializeComponent();
                BindingContext = viewModel;
            }
        }
    }
}
