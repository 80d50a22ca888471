using TransApp.Base;
using TransApp.ViewModels.EmployeePersona;
using TransApp.Views.ViewComponents;

namespace TransApp.Views.EmployeePersona
{
    /// <summary>
    /// Constructor and named element of the page whose layout EmployeeDockCommitmentConfirmationPage.xaml.g.cs builds in code.
    /// </summary>
    public partial class EmployeeDockCommitmentConfirmationPage : BaseContentPage
    {
        private NavigationBar NavBar;

        public EmployeeDockCommitmentConfirmationPage(EmployeeDockCommitmentConfirmationViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
