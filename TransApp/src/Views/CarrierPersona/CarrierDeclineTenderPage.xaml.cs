using TransApp.Base;
using TransApp.ViewModels.EmployeePersona;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    /// <summary>
    /// Declining a tender works the same for carriers and employees, so this page uses the same
    /// view model as the employee's.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierDeclineTenderPage : BaseContentPage
    {
        public CarrierDeclineTenderPage(EmployeeDeclineTenderViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
