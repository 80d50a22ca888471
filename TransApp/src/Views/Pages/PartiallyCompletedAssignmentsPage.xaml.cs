using TransApp.Base;
using TransApp.Model;
using TransApp.ViewModels;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartiallyCompletedAssignmentsPage : BaseContentPage
    {
        public PartiallyCompletedAssignmentsPage(PartiallyCompletedAssignmentsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            lstPartiallyDeliveredAssignments.ItemTapped += async (sender, e) => await viewModel.OnAssignmentTapped(e.Item as Assignment);
        }
    }
}
