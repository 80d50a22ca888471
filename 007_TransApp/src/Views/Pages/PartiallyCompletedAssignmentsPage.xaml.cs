using TransApp.Base;
using TransApp.Views.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartiallyCompletedAssignmentsPage : BaseContentPage
    {
    }
}
