/*
 * Loads the page's compiled XAML layout and makes the OnDutyTeamDriversViewModel passed to the
 * constructor its binding context.
 */
using TransApp.Base;
using TransApp.ViewModels;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeamDriversPage : BaseContentPage
    {
        public TeamDriversPage(OnDutyTeamDriversViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
