/*
 * Loads the page's compiled XAML layout and makes the QRCodePodScanViewModel passed to the
 * constructor its binding context.
 */
using TransApp.Base;
using TransApp.ViewModels;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QRCodePodScanPage : BaseContentPage
    {
        public QRCodePodScanPage(QRCodePodScanViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
