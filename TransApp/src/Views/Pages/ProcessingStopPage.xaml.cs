using TransApp.Base;
using TransApp.ViewModels;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProcessingStopPage : BaseContentPage
    {
        public ProcessingStopPage(ProcessingStopViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
