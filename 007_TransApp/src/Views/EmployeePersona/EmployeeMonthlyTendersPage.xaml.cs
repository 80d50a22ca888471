using TransApp.Base;
using TransApp.ViewModels.EmployeePersona;
using TransApp.Views.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeMonthlyTendersPage : BaseContentPage
    {
        public EmployeeMonthlyTendersPage()
        {
            InitializeComponent();
            IsBackButtonDisabled = true;
            // The view model comes from the IoC container, so its dependencies are supplied by
            // container registration.
            BindingContext = IocHelper.Resolve<EmployeeMonthlyTendersViewModel>();
        }
    }
}
