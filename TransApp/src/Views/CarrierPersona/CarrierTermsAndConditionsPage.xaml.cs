/*
 * Code-behind that builds the terms XAML and binds it to the injected TermsAndConditionViewModel;
 * the page holds no logic of its own.
 */
using TransApp.Base;
using TransApp.ViewModels.Common;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierTermsAndConditionsPage : BaseContentPage
    {
        public CarrierTermsAndConditionsPage(TermsAndConditionViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
