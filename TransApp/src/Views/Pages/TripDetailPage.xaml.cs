using TransApp.Base;
using TransApp.ViewModels;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripDetailPage : BaseContentPage
    {
        /// <summary>
        /// Setting BindingContext after InitializeComponent makes the XAML bindings resolve against
        /// this view model.
        /// </summary>
        public TripDetailPage(TripDetailsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
