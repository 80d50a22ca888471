/*
 * Loads the page's compiled XAML layout and makes the TermsAndConditionViewModel passed to the
 * constructor its binding context.
 */
using TransApp.Base;
using TransApp.ViewModels.Common;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriverTermsAndConditionsPage : BaseContentPage
    {
        public DriverTermsAndConditionsPage(TermsAndConditionViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
