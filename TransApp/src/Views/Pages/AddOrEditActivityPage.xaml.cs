/*
 * Binds the compiled layout to the given view model and keeps a typed reference to it, so each
 * appearance can run its OnPageAppearCalled command.
 */
using TransApp.Base;
using TransApp.ViewModels;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddOrEditActivityPage : BaseContentPage
    {
        private readonly AddOrEditActivityViewModel _viewModel;

        public AddOrEditActivityPage(AddOrEditActivityViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including a return to this page, with a null parameter.
            _viewModel.OnPageAppearCalled.Execute(null);
        }
    }
}
