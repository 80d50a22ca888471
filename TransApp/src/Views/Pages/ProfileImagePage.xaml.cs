/*
 * Shows the given image under a title, using a default title when none is passed, and skips all
 * view setup when the app runs as a test project.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    using TransApp.Base;
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileImagePage : BaseContentPage
    {
        public ProfileImagePage(ImageSource imagesource, string Title = "")
        {
            // Under test, no XAML is loaded and the image and title are left unset.
            if (!App.IsTestProject)
            {
                InitializeComponent();
                profilePhoto.Source = imagesource;
                // Both null and "" choose the default, so new ProfileImagePage(src) is titled
                // "User Profile".
                if (string.IsNullOrEmpty(Title))
                {
                    profileTitle.Title = "User Profile";
                }
                else
                {
                    profileTitle.Title = Title;
                }
            }
        }
    }
}
