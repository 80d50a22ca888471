/*
 * Loads the page's compiled XAML layout and makes the ContactDetailsBaseViewModel passed to the
 * constructor its binding context.
 */
using TransApp.Base;
using TransApp.ViewModels.Common;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactDetailsPage : BaseContentPage
    {
        public ContactDetailsPage(ContactDetailsBaseViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
