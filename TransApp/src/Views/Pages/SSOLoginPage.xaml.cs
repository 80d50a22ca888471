using TransApp.Base;
using TransApp.ViewModels;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    /// <summary>
    /// Sign-in page for customers whose registration enables single sign-on: one button starts the
    /// identity provider's sign-in.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SSOLoginPage : BaseContentPage
    {
        public SSOLoginPage(SSOAuthLoginViewModel viewModel)
        {
            InitializeComponent();
            IsBackButtonDisabled = true;
            BindingContext = viewModel;
        }
    }
}
