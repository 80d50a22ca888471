using TransApp.Base;
using TransApp.ViewModels;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripAttachmentsPage : BaseContentPage
    {
        /// <summary>
        /// Uses the same view model type as StopAttachmentsPage; this page adds no behaviour of its
        /// own.
        /// </summary>
        public TripAttachmentsPage(EntityAttachmentsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
