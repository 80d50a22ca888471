/*
 * Loads the page's XAML layout, compiled at build time, and makes the TermsAndConditionViewModel
 * passed to the constructor the binding context.
 */
using TransApp.Base;
using TransApp.ViewModels.Common;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeTermsAndConditionsPage : BaseContentPage
    {
        public EmployeeTermsAndConditionsPage(TermsAndConditionViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
