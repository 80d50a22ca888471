using TransApp.Base;
using TransApp.ViewModels.EmployeePersona;
using TransApp.Views.CustomControls;
using BrariNor.Xamarin.Core;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TransApp.Helpers;

namespace TransApp.Views.EmployeePersona
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmployeeLandingPage : BaseContentPage
	{
		readonly EmployeeHomeViewModel viewModel;

		public EmployeeLandingPage()
		{
			// Test runs skip XAML loading and view model resolution, so viewModel stays null.
			if (!App.IsTestProject)
			{
				InitializeComponent();
				IsBackButtonDisabled = true;
				this.BindingContext = viewModel = DependencyInjection.IocHelper.Resolve<EmployeeHomeViewModel>();
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			lbl_Accpeted_Tab.FontSize = (double)Application.Current.Resources["font16"];
			lbl_Accpeted_Tab.FontAttributes = FontAttributes.None;
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			// Only strictly wider-than-tall counts as landscape, so a square size keeps the
			// portrait gradient. Landscape clears the gradient and paints the main stack solid
			// instead.
			if (width>height)
			{
				stack_gradient.StartColor = Color.Transparent;
				stack_gradient.EndColor = Color.Transparent;
				stack_main.BackgroundColor = App.PrimaryColor;
			}
			else
			{
				stack_gradient.StartColor = App.PrimaryColor;
				stack_gradient.EndColor = App.PrimaryVariantColor;
				stack_main.BackgroundColor = Color.Transparent;
			}
		}

		private void PlanningAssignmentsList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			// Items that are not an Assignment reach the command as null.
			viewModel.PlannedListItemAppearing.Execute(e.Item as Model.Assignment);
		}

		private void ExecutionAssignmentsList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			viewModel.ExecutionListItemAppearing.Execute(e.Item as Model.Assignment);
		}
	}
}
