using Xamarin.Forms.Xaml;

using TransApp.Base;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandingPage : BaseContentPage
    {
    }
}
