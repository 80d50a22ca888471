/*
 * Builds this page's view tree in code. It registers label styles, and shows either the nav bar or
 * the attachments bar according to IsAttachmentTopBarVisible. It then layers the route details,
 * the grouped attachment list, a bound popup and a loading view.
 */
using FFImageLoading.Svg.Forms;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TransApp.Views.EmployeePersona
{
    public partial class EmployeeLoadOrTripAttachmentPage : BaseContentPage
    {
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;

            var selectionModeTemplate = CreateSelectionModeItemTemplate();
            resources.Add("SelectionModeTemplate", selectionModeTemplate);

            var nonSelectionModeTemplate = CreateNonSelectionModeItemTemplate();
            resources.Add("NonSelectionModeTemplate", nonSelectionModeTemplate);

            var headingLabelStyle = new Style(typeof(Label));
            headingLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnSurfaceColor") });
            headingLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("font14") });
            headingLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetResource("regularRoboto") });
            resources.Add("HeadingLabelStyle", headingLabelStyle);

            var detailLabelStyle = new Style(typeof(Label));
            detailLabelStyle.BasedOn = (Style)GetResource("HeadingLabelStyle");
            detailLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnBackgroundColor") });
            resources.Add("DetailLabelStyle", detailLabelStyle);

            var valueLabelStyle = new Style(typeof(Label));
            valueLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnBackgroundColor") });
            valueLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("font16") });
            valueLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetResource("regularRoboto") });
            resources.Add("ValueLabelStyle", valueLabelStyle);

            @this = this;
            SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            NavigationPage.SetHasBackButton(this, false);

            var titleLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            NavBar = new NavigationBar { AutomationId = "AID_NavBar" };
            NavBar.SetBinding(NavigationBar.ShowAddIconProperty, new Binding("ShowAddIcon"));
            NavBar.SetBinding(NavigationBar.AddIconClickedCommandProperty, new Binding("NavBarAddClicked"));
            NavBar.SetBinding(IsVisibleProperty, new Binding("IsAttachmentTopBarVisible", converter: (IValueConverter)GetResource("inverseBooleanConverter")));
            NavBar.SetBinding(NavigationBar.TitleProperty, new Binding("Title"));
            titleLayout.Children.Add(NavBar);

            attachmentsTopBar = new AttachmentsTopNavBar { AutomationId = "AID_AttachTopBar" };
            attachmentsTopBar.SetBinding(AttachmentsTopNavBar.DeleteIconClickedCommandProperty, new Binding("AttachmentsBarDeleteClicked"));
            attachmentsTopBar.SetBinding(AttachmentsTopNavBar.CloseIconClickedCommandProperty, new Binding("AttachmentsBarCloseClicked"));
            attachmentsTopBar.SetBinding(IsVisibleProperty, new Binding("IsAttachmentTopBarVisible"));
            titleLayout.Children.Add(attachmentsTopBar);

            NavigationPage.SetTitleView(this, titleLayout);

            var absoluteLayout = new AbsoluteLayout();

            RootLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            RootLayout.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");
            AbsoluteLayout.SetLayoutBounds(RootLayout, new Rectangle(0d, 0d, 1d, 1d));
            AbsoluteLayout.SetLayoutFlags(RootLayout, AbsoluteLayoutFlags.All);

            var headerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            var entityIdView = new EntityIdView { HorizontalOptions = LayoutOptions.StartAndExpand };
            entityIdView.SetBinding(HeightRequestProperty, new Binding(".", source: AppConstants.LoadIdHeightRequest));
            entityIdView.SetBinding(TranslationYProperty, new Binding(".", source: AppConstants.LoadIdTranslationY));
            entityIdView.SetBinding(IsVisibleProperty, new Binding("ShowEntityIdView"));
            headerLayout.Children.Add(entityIdView);

            lblTotalDistance = new Label
            {
                Margin = new Thickness(10d, 5d),
                AutomationId = "AID_AssignmentDetail_TotalDistance",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = (Style)GetResource("BlackNormalLabelStyle"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            lblTotalDistance.SetBinding(Label.TextProperty, new Binding("TotalDistance"));
            lblTotalDistance.SetDynamicResource(Label.FontFamilyProperty, "regularRoboto");
            headerLayout.Children.Add(lblTotalDistance);

            RootLayout.Children.Add(headerLayout);

            var routeLayout = new StackLayout
            {
                Padding = new Thickness(0d, 20d, 0d, 20d),
                Margin = new Thickness(0d)
            };

            var routeGrid = new Grid
            {
                RowSpacing = 20d,
                ColumnSpacing = 1d
            };
            routeGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            routeGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });

            var pathIcon = new SvgCachedImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                WidthRequest = 20d,
                Margin = new Thickness(0d, 3d, 0d, 5d),
                HeightRequest = 60d,
                AutomationId = "AID_TenderDetail_PathIcon"
            };
            pathIcon.SetBinding(SvgCachedImage.SourceProperty, new Binding(".", converter: (IValueConverter)GetResource("imagetosvg"), source: ImageConstants.PathIcon));
            Grid.SetColumn(pathIcon, 0);
            Grid.SetRowSpan(pathIcon, 2);
            routeGrid.Children.Add(pathIcon);

            var originLayout = new StackLayout
            {
                Spacing = 0d,
                Orientation = StackOrientation.Vertical
            };
            Grid.SetRow(originLayout, 0);
            Grid.SetColumn(originLayout, 1);

            var sourceNameLabel = new Label
            {
                AutomationId = "AID_Detail_SourceName",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = (Style)GetResource("BlackHeadingLabelStyle"),
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            };
            sourceNameLabel.SetBinding(Label.TextProperty, new Binding("CarrierDataModel.OriginCity"));
            sourceNameLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            originLayout.Children.Add(sourceNameLabel);

            var departureTimeLabel = new Label
            {
                AutomationId = "AID_Detail_DepartureTime",
                Style = (Style)GetResource("GrayNormalLabelStyle"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            departureTimeLabel.SetBinding(Label.TextProperty, new Binding("CarrierDataModel.ConvertedDepartureDate"));
            departureTimeLabel.SetDynamicResource(Label.FontFamilyProperty, "regularRoboto");
            originLayout.Children.Add(departureTimeLabel);

            routeGrid.Children.Add(originLayout);

            var destinationLayout = new StackLayout
            {
                Spacing = 0d,
                Orientation = StackOrientation.Vertical
            };
            Grid.SetRow(destinationLayout, 1);
            Grid.SetColumn(destinationLayout, 1);

            var destinationNameLabel = new Label
            {
                AutomationId = "AID_Detail_DestinationName",
                Style = (Style)GetResource("BlackHeadingLabelStyle"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontAttributes = FontAttributes.Bold
            };
            destinationNameLabel.SetBinding(Label.TextProperty, new Binding("CarrierDataModel.DestinationCity"));
            destinationNameLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            destinationLayout.Children.Add(destinationNameLabel);

            var arrivalTimeLabel = new Label
            {
                Style = (Style)GetResource("GrayNormalLabelStyle"),
                AutomationId = "AID_Detail_ArrivalTime",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            arrivalTimeLabel.SetBinding(Label.TextProperty, new Binding("CarrierDataModel.ConvertedArrivalDate"));
            arrivalTimeLabel.SetDynamicResource(Label.FontFamilyProperty, "regularRoboto");
            destinationLayout.Children.Add(arrivalTimeLabel);

            routeGrid.Children.Add(destinationLayout);

            routeLayout.Children.Add(routeGrid);
            RootLayout.Children.Add(routeLayout);

            var attachmentsList = new ListView
            {
                HasUnevenRows = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsGroupingEnabled = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            attachmentsList.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            attachmentsList.SetBinding(ListView.ItemsSourceProperty, new Binding("CarrierAttachmentsGroups"));

            var groupHeaderTemplate = new DataTemplate(CreateAttachmentsHeaderCell);
            attachmentsList.GroupHeaderTemplate = groupHeaderTemplate;

            var attachmentItemTemplate = CreateSelectionModeItemTemplate();
            attachmentsList.ItemTemplate = attachmentItemTemplate;

            RootLayout.Children.Add(attachmentsList);
            absoluteLayout.Children.Add(RootLayout);

            bottomAttachmentsView = new ContentView
            {
                AutomationId = "AID_Attach_Options_Popup",
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            bottomAttachmentsView.SetBinding(ContentView.ContentProperty, new Binding("BottomAttachmentsView", BindingMode.TwoWay));
            bottomAttachmentsView.SetBinding(IsVisibleProperty, new Binding("ShowAttachOptions", BindingMode.TwoWay));
            AbsoluteLayout.SetLayoutBounds(bottomAttachmentsView, new Rectangle(0d, 0d, 1d, 1d));
            AbsoluteLayout.SetLayoutFlags(bottomAttachmentsView, AbsoluteLayoutFlags.All);
            absoluteLayout.Children.Add(bottomAttachmentsView);

            absoluteLayout.Children.Add(new LoadingView());

            Content = absoluteLayout;
        }

        private object GetResource(string key)
        {
            // Page resources are checked before application resources, so a page key hides an
            // app-wide one. A key found in neither gives null.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
    }
}
