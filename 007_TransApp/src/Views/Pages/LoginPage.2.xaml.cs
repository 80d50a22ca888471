using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TransApp.Base;
using TransApp.Helpers.Constants;


namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : BaseContentPage
    {
        #region - Constructors -
        public LoginPage()
        {
            // Builds the controls declared in the XAML; named elements are null until this runs.
            InitializeComponent();
        }
        #endregion
    }
}
