#pragma warning disable CS0108
#pragma warning disable CS0114
#pragma warning disable CS0105
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Svg.Forms;
using TransApp.Views.ViewComponents;
using FFImageLoading.Forms;
using TransApp.Localization;
using TransApp.Helper;
using TransApp.Base;

using TransApp.Base;

using Xamarin.Forms;
namespace TransApp.Views.EmployeePersona
{
	public partial class EmployeeDockCommitmentConfirmationPage : global::TransApp.Base.BaseContentPage
	{
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private void InitializeComponent()
		{
			NavigationPage.SetHasBackButton(this, false);
			SetDynamicResource(BackgroundColorProperty, "BackgroundColor");

			NavBar = new NavigationBar();
			NavBar.Title = Translate("Create_Dock_Commitment");
			NavBar.SetBinding(NavigationBar.DeleteIconClickedCommandProperty, new Binding("NavBarDeleteIconClicked"));
			NavBar.SetBinding(NavigationBar.ShowDeleteIconProperty, new Binding("IsDeleteVisible"));
			NavBar.SetBinding(NavigationBar.ShowBackIconProperty, new Binding("OnEdit"));
			NavigationPage.SetTitleView(this, NavBar);

			var mainLayout = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0d, 0d, 1d, 1d));
			AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);
			mainLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");

			var entityIdView = new EntityIdView();
			entityIdView.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", source: AppConstants.LoadIdHeightRequest));
			entityIdView.SetBinding(VisualElement.TranslationYProperty, new Binding(".", source: AppConstants.LoadIdTranslationY));
			entityIdView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowEntityIdView"));
			mainLayout.Children.Add(entityIdView);

			var stopHeader = new StackLayout
			{
				VerticalOptions = LayoutOptions.Start
			};
			stopHeader.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");

			var stopRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(10d, 5d, 10d, 5d)
			};

			var stopInfo = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};

			var stopTypeFrame = new Frame
			{
				HeightRequest = 30d,
				WidthRequest = 30d,
				CornerRadius = 15f,
				Padding = new Thickness(0d),
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center
			};
			stopTypeFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryVariantColor");

			var stopTypeLabel = new Label
			{
				AutomationId = "AID_StopDetailPage_StopType",
				FontSize = (double)GetStaticResource("font14"),
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			stopTypeLabel.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");
			stopTypeLabel.SetBinding(Label.TextProperty, new Binding("CurrentStop.StopInitial"));
			stopTypeFrame.Content = stopTypeLabel;
			stopInfo.Children.Add(stopTypeFrame);

			var stopTexts = new StackLayout
			{
				Spacing = 3d
			};

			var stopNameLabel = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				FontSize = (double)GetStaticResource("font14"),
				FontFamily = (string)GetStaticResource("regularRoboto")
			};
			stopNameLabel.SetBinding(Label.TextProperty, new Binding("CurrentStop.StopName"));
			stopNameLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
			stopTexts.Children.Add(stopNameLabel);

			var stopLocationLabel = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				FontSize = (double)GetStaticResource("font14"),
				FontFamily = (string)GetStaticResource("regularRoboto")
			};
			stopLocationLabel.SetBinding(Label.TextProperty, new Binding("CurrentStop.StopLocation"));
			stopLocationLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
			stopTexts.Children.Add(stopLocationLabel);

			stopInfo.Children.Add(stopTexts);
			stopRow.Children.Add(stopInfo);

			var stopsCountLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.End
			};

			var stopsCountLabel = new Label
			{
				FontSize = (double)GetStaticResource("font14"),
				HorizontalOptions = LayoutOptions.End,
				HorizontalTextAlignment = TextAlignment.End,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			stopsCountLabel.SetBinding(Label.TextProperty, new Binding("StopsCount"));
			stopsCountLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
			stopsCountLayout.Children.Add(stopsCountLabel);

			stopRow.Children.Add(stopsCountLayout);
			stopHeader.Children.Add(stopRow);
			mainLayout.Children.Add(stopHeader);

			var separator = new BoxView
			{
				Margin = new Thickness(0d, 0d, 0d, 0d)
			};
			separator.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", source: AppConstants.BoxviewHeightRequest));
			separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor");
			mainLayout.Children.Add(separator);

			var confirmationLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Spacing = 0d
			};

			var doneIcon = new SvgCachedImage
			{
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(0d, 0d, 0d, 20d),
				VerticalOptions = LayoutOptions.Center,
				Aspect = Aspect.AspectFit,
				AutomationId = "AID_StopSummary_CheckInSelect",
				HeightRequest = 34d,
				WidthRequest = 34d
			};
			doneIcon.SetBinding(CachedImage.SourceProperty, new Binding(".", converter: (IValueConverter)GetStaticResource("imagetosvg"), source: ImageConstants.DoneIcon));
			doneIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit", converter: (IValueConverter)GetStaticResource("inverter")));
			confirmationLayout.Children.Add(doneIcon);

			var confirmedLabel = new Label
			{
				Text = Translate("Dock_Commitment_Confirmed"),
				Margin = new Thickness(0d, 0d, 0d, 5d),
				FontSize = 14d,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			confirmedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit", converter: (IValueConverter)GetStaticResource("inverter")));
			confirmedLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
			confirmedLabel.SetDynamicResource(Label.FontFamilyProperty, "regularRoboto");
			confirmationLayout.Children.Add(confirmedLabel);

			var dateLabel = new Label
			{
				Margin = new Thickness(0d, 0d, 0d, 5d),
				FontSize = 24d,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			dateLabel.SetBinding(Label.TextProperty, new Binding("SelectedDate"));
			dateLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
			dateLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
			confirmationLayout.Children.Add(dateLabel);

			var timeLabel = new Label
			{
				FontSize = 24d,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			timeLabel.SetBinding(Label.TextProperty, new Binding("SelectedTime"));
			timeLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
			timeLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
			confirmationLayout.Children.Add(timeLabel);

			var dockNameTitleLabel = new Label
			{
				Text = Translate("Dock_Name"),
				Margin = new Thickness(0d, 40d, 0d, 5d),
				FontSize = 14d,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			dockNameTitleLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
			dockNameTitleLabel.SetDynamicResource(Label.FontFamilyProperty, "regularRoboto");
			confirmationLayout.Children.Add(dockNameTitleLabel);

			var dockNameLabel = new Label
			{
				FontSize = 18d,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			dockNameLabel.SetBinding(Label.TextProperty, new Binding("DockName"));
			dockNameLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
			dockNameLabel.SetDynamicResource(Label.FontFamilyProperty, "regularRoboto");
			confirmationLayout.Children.Add(dockNameLabel);

			mainLayout.Children.Add(confirmationLayout);

			var doneButton = new Button
			{
				Text = Translate("DONE_CAPS"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				HeightRequest = 45d,
				Margin = new Thickness(10d, 0d, 10d, 10d),
				CornerRadius = 22
			};
			doneButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowDoneButton"));
			doneButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryColor");
			doneButton.SetDynamicResource(Button.TextColorProperty, "OnPrimaryColor");
			doneButton.SetBinding(Button.CommandProperty, new Binding("DoneClicked"));
			mainLayout.Children.Add(doneButton);

			var editButtons = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(10d, 5d, 10d, 5d)
			};
			editButtons.SetBinding(VisualElement.IsVisibleProperty, new Binding("OnEdit"));

			var cancelButton = new Button
			{
				Text = Translate("CANCEL_CAPS"),
				HeightRequest = 45d,
				Padding = new Thickness(10d, 5d, 10d, 5d),
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BorderWidth = 1d,
				FontAttributes = FontAttributes.Bold
			};
			cancelButton.SetBinding(Button.CommandProperty, new Binding("CancelClicked"));
			cancelButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");
			cancelButton.SetDynamicResource(Button.TextColorProperty, "PrimaryColor");
			cancelButton.SetDynamicResource(Button.BorderColorProperty, "PrimaryColor");
			cancelButton.SetDynamicResource(Button.FontFamilyProperty, "boldRoboto");
			cancelButton.SetValue(Button.FontProperty, Font.SystemFontOfSize(14d));
			cancelButton.CornerRadius = 22;
			editButtons.Children.Add(cancelButton);

			var editButton = new Button
			{
				Text = Translate("EDIT_CAPS"),
				Padding = new Thickness(10d, 5d, 10d, 5d),
				HeightRequest = 45d,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				CornerRadius = 22
			};
			editButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryColor");
			editButton.SetBinding(Button.CommandProperty, new Binding("EditClicked"));
			editButton.SetDynamicResource(Button.TextColorProperty, "OnPrimaryColor");
			editButton.SetDynamicResource(Button.FontFamilyProperty, "boldRoboto");
			editButton.FontAttributes = FontAttributes.Bold;
			editButton.SetValue(Button.FontProperty, Font.SystemFontOfSize(14d));
			editButtons.Children.Add(editButton);

			mainLayout.Children.Add(editButtons);

			var rootLayout = new AbsoluteLayout();
			rootLayout.Children.Add(mainLayout);
			rootLayout.Children.Add(new LoadingView());

			Content = rootLayout;
		}

		private static object GetStaticResource(string key)
		{
			return Application.Current.Resources[key];
		}

		private static string Translate(string key)
		{
			return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
		}
	}
}
