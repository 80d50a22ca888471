using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OnDutyNavigatorHelperPage : ContentPage
	{
		public OnDutyNavigatorHelperPage()
		{
			// Under tests the page stays empty, with no XAML loaded and no view model resolved.
			if (App.IsTestProject == false)
			{
				InitializeComponent();
				BindingContext = IocHelper.Resolve<OnDutyNavigatorHelperViewModel>();
			}
		}
	}
}
