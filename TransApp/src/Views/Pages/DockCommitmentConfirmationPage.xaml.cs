/*
 * Builds the dock commitment confirmation screen in code and binds every dynamic value and command
 * to the view model passed to the constructor. IsEdit switches between the confirmed icon and
 * message and the details caption, and OnEdit shows the cancel and edit buttons.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TransApp.Base;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.ViewModels.Common;
using TransApp.Views.ViewComponents;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DockCommitmentConfirmationPage : BaseContentPage
    {
        private NavigationBar NavBar;

        public DockCommitmentConfirmationPage(DockCommitmentConfirmationBaseViewModel viewModel)
        {
            InitializeComponent();
            // The bindings created above resolve against this view model once it is assigned.
            BindingContext = viewModel;
        }

        private void InitializeComponent()
        {
            NavigationPage.SetHasBackButton(this, false);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor");

            NavBar = new NavigationBar { StyleId = "NavBar" };
            NavBar.SetBinding(NavigationBar.DeleteIconClickedCommandProperty, new Binding("NavBarDeleteIconClicked"));
            NavBar.SetBinding(NavigationBar.TitleProperty, new Binding("DockPageTitle"));
            NavBar.SetBinding(NavigationBar.ShowDeleteIconProperty, new Binding("IsDeleteVisible"));
            NavBar.SetBinding(NavigationBar.ShowBackIconProperty, new Binding("OnEdit"));

            NavigationPage.SetTitleView(this, NavBar);

            var rootLayout = new AbsoluteLayout();

            var mainLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);
            mainLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");

            var entityIdView = new EntityIdView();
            entityIdView.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", source: AppConstants.LoadIdHeightRequest));
            entityIdView.SetBinding(VisualElement.TranslationYProperty, new Binding(".", source: AppConstants.LoadIdTranslationY));
            entityIdView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowEntityIdView"));
            mainLayout.Children.Add(entityIdView);

            var headerLayout = new StackLayout { VerticalOptions = LayoutOptions.Start };
            headerLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");

            var stopRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 5, 10, 5)
            };

            var stopInfoLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            var stopInitialLabel = new Label
            {
                AutomationId = "AID_StopDetailPage_StopType",
                FontSize = (double)GetStaticResource("font14"),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            stopInitialLabel.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");
            stopInitialLabel.SetBinding(Label.TextProperty, new Binding("CurrentStop.StopInitial"));

            var stopInitialFrame = new Frame
            {
                HeightRequest = 30,
                WidthRequest = 30,
                CornerRadius = 15f,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Content = stopInitialLabel
            };
            stopInitialFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryVariantColor");
            stopInfoLayout.Children.Add(stopInitialFrame);

            var stopTextLayout = new StackLayout { Spacing = 3 };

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
            stopTextLayout.Children.Add(stopNameLabel);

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
            stopTextLayout.Children.Add(stopLocationLabel);

            stopInfoLayout.Children.Add(stopTextLayout);
            stopRow.Children.Add(stopInfoLayout);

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
            headerLayout.Children.Add(stopRow);
            mainLayout.Children.Add(headerLayout);

            var separator = new BoxView { Margin = new Thickness(0, 0, 0, 0) };
            separator.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", source: AppConstants.BoxviewHeightRequest));
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor");
            mainLayout.Children.Add(separator);

            var detailsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };

            var doneImage = new SvgCachedImage
            {
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 20),
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                AutomationId = "AID_StopSummary_CheckInSelect",
                HeightRequest = 34,
                WidthRequest = 34
            };
            doneImage.SetBinding(CachedImage.SourceProperty, new Binding(".", converter: (IValueConverter)GetStaticResource("imagetosvg"), source: ImageConstants.DoneIcon));
            doneImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit", converter: (IValueConverter)GetStaticResource("inverter")));
            detailsLayout.Children.Add(doneImage);

            var confirmedLabel = new Label
            {
                Text = Translate("Dock_Commitment_Confirmed"),
                Margin = new Thickness(0, 0, 0, 10),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            confirmedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit", converter: (IValueConverter)GetStaticResource("inverter")));
            confirmedLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            confirmedLabel.SetDynamicResource(Label.FontFamilyProperty, "regularRoboto");
            detailsLayout.Children.Add(confirmedLabel);

            var detailsLabel = new Label
            {
                Text = Translate("Dock_Commitment_Details"),
                Margin = new Thickness(0, 0, 0, 10),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            detailsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
            detailsLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            detailsLabel.SetDynamicResource(Label.FontFamilyProperty, "regularRoboto");
            detailsLayout.Children.Add(detailsLabel);

            var dateLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 5),
                FontSize = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            dateLabel.SetBinding(Label.TextProperty, new Binding("SelectedDate"));
            dateLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            dateLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            detailsLayout.Children.Add(dateLabel);

            var timeLabel = new Label
            {
                FontSize = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            timeLabel.SetBinding(Label.TextProperty, new Binding("SelectedTime"));
            timeLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            timeLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            detailsLayout.Children.Add(timeLabel);

            var dockNameCaptionLabel = new Label
            {
                Text = Translate("Dock_Name"),
                Margin = new Thickness(0, 40, 0, 5),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            dockNameCaptionLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            dockNameCaptionLabel.SetDynamicResource(Label.FontFamilyProperty, "regularRoboto");
            detailsLayout.Children.Add(dockNameCaptionLabel);

            var dockNameLabel = new Label
            {
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            dockNameLabel.SetBinding(Label.TextProperty, new Binding("DockName"));
            dockNameLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            dockNameLabel.SetDynamicResource(Label.FontFamilyProperty, "regularRoboto");
            detailsLayout.Children.Add(dockNameLabel);

            mainLayout.Children.Add(detailsLayout);

            var doneButton = new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 45,
                Margin = new Thickness(10, 0, 10, 10),
                CornerRadius = 22,
                Text = Translate("DONE_CAPS")
            };
            doneButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowDoneButton"));
            doneButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryColor");
            doneButton.SetDynamicResource(Button.TextColorProperty, "OnPrimaryColor");
            doneButton.SetBinding(Button.CommandProperty, new Binding("DoneClicked"));
            mainLayout.Children.Add(doneButton);

            var editButtonsGrid = new Grid
            {
                Padding = new Thickness(10, 5, 10, 5),
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            editButtonsGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("OnEdit"));
            editButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            editButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var cancelButton = new Button
            {
                Text = Translate("CANCEL_CAPS"),
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(10, 5, 10, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontFamily = (string)GetStaticResource("boldRoboto")
            };
            cancelButton.SetBinding(Button.CommandProperty, new Binding("CancelClicked"));
            Grid.SetColumn(cancelButton, 0);
            cancelButton.SetDynamicResource(VisualElement.StyleProperty, "buttonNegativeStyle");
            editButtonsGrid.Children.Add(cancelButton);

            var editButton = new Button
            {
                Text = Translate("EDIT_CAPS"),
                Padding = new Thickness(10, 5, 10, 5),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontFamily = (string)GetStaticResource("boldRoboto")
            };
            editButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryColor");
            Grid.SetColumn(editButton, 1);
            editButton.SetBinding(Button.CommandProperty, new Binding("EditClicked"));
            editButton.SetDynamicResource(VisualElement.StyleProperty, "buttonPositiveStyle");
            editButtonsGrid.Children.Add(editButton);

            mainLayout.Children.Add(editButtonsGrid);

            rootLayout.Children.Add(mainLayout);
            rootLayout.Children.Add(new LoadingView());

            Content = rootLayout;
        }

        private static object GetStaticResource(string key)
        {
            // Callers cast the result, so each key must name a resource of the expected type, such
            // as font14 as a double.
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
