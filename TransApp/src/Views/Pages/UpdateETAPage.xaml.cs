using TransApp.Base;
using TransApp.ViewModels;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateETAPage : BaseContentPage
    {
        /// <summary>
        /// The XAML is built first, then bound to the view model that holds the ETA update.
        /// </summary>
        public UpdateETAPage(UpdateEtaViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
