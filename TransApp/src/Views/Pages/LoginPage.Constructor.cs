using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TransApp.Base;
using TransApp.ViewModels;


namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : BaseContentPage
    {
        #region - Constructors -
        public LoginPage(LoginViewModel viewModel)
        {
            // Builds the controls in code; named elements are null until this runs.
            InitializeComponent();
            BindingContext = viewModel;
        }
        #endregion
    }
}
