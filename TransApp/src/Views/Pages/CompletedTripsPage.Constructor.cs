/*
 * Builds the page from its compiled XAML and binds it to the supplied view model.
 */
using TransApp.Base;
using TransApp.Localization;
using TransApp.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CompletedTripsPage : BaseContentPage
	{
		public CompletedTripsPage(CompletedTripsViewModel viewModel)
		{
			InitializeComponent();
			// Assigned after InitializeComponent, so the elements created from XAML already exist
			// and inherit this context.
			BindingContext = viewModel;
		}
	}
}
