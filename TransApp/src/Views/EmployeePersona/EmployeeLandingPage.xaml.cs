/*
 * Employee landing page that shows assignment cards and hands list and search events to its view
 * model. The constructor loads the XAML and resolves the view model, unless the app runs as a test
 * project. While the page is visible it listens for the navigation bar's search message. On each
 * size change it swaps between a gradient background and a solid one by orientation.
 * Item-appearing events from the two assignment lists are passed on to view model commands.
 */
using TransApp.Base;
using TransApp.ViewModels.EmployeePersona;
using TransApp.Views.CustomControls;
using TransApp.Views.ViewComponents;
using BrariNor.Xamarin.Core;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmployeeLandingPage : BaseContentPage
	{
		readonly EmployeeHomeViewModel viewModel;
		private EmployeeLandingPage @this;
		private GradientColorStackLayout stack_gradient;
		private StackLayout stack_main;
		private Label lbl_Tendered_Tab;
		private Label lbl_Accpeted_Tab;
		private PeldavikHamburgerMenuControlView HamburgerControl;

		public EmployeeLandingPage()
		{
			// When App.IsTestProject is true, the XAML is not loaded and the binding context is
			// not set, so viewModel stays null.
			if (!App.IsTestProject)
			{
				InitializeComponent();
				IsBackButtonDisabled = true;
				// The same resolved instance is both the binding context and the field, so the
				// item-appearing handlers run commands on the object the XAML binds to.
				this.BindingContext = viewModel = BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<EmployeeHomeViewModel>();
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// The navigation bar's search icon sends this; while the page is shown it opens the search.
			MessagingCenter.Subscribe<NavigationBar>(this, "LaunchSearchNavBarCommand", async bar =>
				await App.navigationService.PushAsync(BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<EmployeeBasicSearchPage>()));
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// The message name and subscriber must match the subscription made in OnAppearing, or
			// that handler stays registered while other pages are in front.
			MessagingCenter.Unsubscribe<NavigationBar>(this, "LaunchSearchNavBarCommand");
			// Puts the accepted tab label back to the font16 size and normal weight; the cast
			// throws if the resource is missing or is not a double.
			lbl_Accpeted_Tab.FontSize = (double)Application.Current.Resources["font16"];
			lbl_Accpeted_Tab.FontAttributes = FontAttributes.None;
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			// Width greater than height means landscape, for example 800 by 400: the gradient
			// becomes transparent and the main stack takes the solid primary color. Equal sides
			// fall to the portrait branch.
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

		/// <summary>
		/// Assignment card: load id, origin to destination, departure and arrival; a tap sends the
		/// item to the page view model's command named by itemClickCommand.
		/// </summary>
		private DataTemplate CreateAssignmentTemplate(string itemClickCommand)
		{
			// The factory runs once per cell, so each card gets its own labels and tap recognizer.
			return new DataTemplate(() =>
			{
				var loadId = new Label { Style = (Style)Resources["LoadIDLabelStyle"] };
				loadId.SetBinding(Label.TextProperty, "Entity.LoadIDText");
				loadId.SetBinding(AutomationIdProperty, "Entity.AID_AssignmentID");
				var status = new Label { HorizontalOptions = LayoutOptions.End };
				status.SetBinding(Label.TextProperty, "Entity.TranslatedCurrentOperationalStatus");
				status.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
				var origin = new Label { Style = (Style)Resources["FromAndToCityLabelStyle"] };
				origin.SetBinding(Label.TextProperty, "Entity.OriginCityWithStopCount");
				var destination = new Label { Style = (Style)Resources["FromAndToCityLabelStyle"] };
				destination.SetBinding(Label.TextProperty, "Entity.DestinationCityWithStopCount");
				var departure = new Label();
				departure.SetBinding(Label.TextProperty, "Entity.ConvertedDepartureDate");
				var arrival = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
				arrival.SetBinding(Label.TextProperty, "Entity.ConvertedArrivalDate");

				var card = new ElevatedFrame
				{
					CornerRadius = 10f,
					Margin = new Thickness(0, 0, 0, 10),
					Content = new StackLayout
					{
						Children =
						{
							new StackLayout { Orientation = StackOrientation.Horizontal, Children = { loadId, status } },
							new StackLayout { Orientation = StackOrientation.Horizontal, Children = { origin, destination } },
							new StackLayout { Orientation = StackOrientation.Horizontal, Children = { departure, arrival } }
						}
					}
				};
				card.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");
				card.SetBinding(AutomationIdProperty, "Entity.CardAutomationId");
				var tap = new TapGestureRecognizer();
				// The cell's binding context is its list item, so the command is found through the
				// page instead. For a command name X, the path is BindingContext.X on the page.
				tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext." + itemClickCommand, source: this));
				// "." binds the parameter to the cell's item itself, which is what the command
				// receives.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
				card.GestureRecognizers.Add(tap);
				return new ViewCell { View = card };
			});
		}

		private void PlanningAssignmentsList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			// If the item is not a Model.Assignment, `as` gives null and the command is run with
			// null.
			viewModel.PlannedListItemAppearing.Execute(e.Item as Model.Assignment);
		}

		private void ExecutionAssignmentsList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			viewModel.ExecutionListItemAppearing.Execute(e.Item as Model.Assignment);
		}
	}
}
