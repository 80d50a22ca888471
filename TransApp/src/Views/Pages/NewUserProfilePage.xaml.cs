/*
 * Binds the compiled layout to the user profile view model. The QR close handler hides the QR
 * popup by setting ShowQRCodePopup to false on that same view model.
 */
using TransApp.Base;
using TransApp.ViewModels;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewUserProfilePage : BaseContentPage
    {
        public NewUserProfilePage(UserProfileViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }

        private void QRClose_Clicked(object sender, System.EventArgs e)
        {
            ((UserProfileViewModel)BindingContext).ShowQRCodePopup = false;
        }
    }
}
