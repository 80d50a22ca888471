/*
 * Loads the page's compiled XAML layout and makes the SummaryViewModel passed to the constructor
 * its binding context.
 */
using TransApp.Base;
using TransApp.ViewModels;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StopProcessingSummaryPage : BaseContentPage
    {
        public StopProcessingSummaryPage(SummaryViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
