/*
 * Builds the proof-processing page in code: a title bar that shows either the navigation bar or
 * the attachment-selection bar, depending on IsAttachmentTopBarVisible, then a stop summary, a
 * grouped attachment list and a complete button, with an options overlay and loading view stacked
 * on top.
 */
using TransApp.Base;
using TransApp.Localization;
using TransApp.ViewModels;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    public partial class EmployeeProofProcessingPage : BaseContentPage
    {
        private NavigationBar NavBar;
        private AttachmentsTopNavBar attachmentsTopBar;
        private StackLayout RootLayout;
        private Label lblType;
        private Label lblStopName;
        private Label lblStopLocation;
        private ContentView bottomAttachmentsView;

        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;

            resources.Add("SelectionModeTemplate", new DataTemplate(() => new AttachmentsSelectionModeTemplate()));
            resources.Add("NonSelectionModeTemplate", new DataTemplate(() => new Attachments_NonSelectionMode_Template()));

            var headingLabelStyle = new Style(typeof(Label));
            headingLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnSurfaceColor") });
            headingLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("font14") });
            headingLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("regularRoboto") });
            resources.Add("HeadingLabelStyle", headingLabelStyle);

            var detailLabelStyle = new Style(typeof(Label)) { BasedOn = headingLabelStyle };
            detailLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnBackgroundColor") });
            resources.Add("DetailLabelStyle", detailLabelStyle);

            var valueLabelStyle = new Style(typeof(Label));
            valueLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnBackgroundColor") });
            valueLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("font16") });
            valueLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("regularRoboto") });
            resources.Add("ValueLabelStyle", valueLabelStyle);

            SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            NavigationPage.SetHasBackButton(this, false);

            var titleLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            NavBar = new NavigationBar
            {
                Title = TranslateText("StopSummary_ProofProc"),
                AutomationId = "AID_NavBar"
            };
            NavBar.SetBinding(NavigationBar.ShowQRScanIconProperty, "ShowQrIcon");
            NavBar.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAttachmentTopBarVisible", converter: (IValueConverter)FindStaticResource("inverseBooleanConverter")));
            NavBar.SetBinding(NavigationBar.QrScanIconClickedCommandProperty, "NavBarQrClicked");
            titleLayout.Children.Add(NavBar);

            attachmentsTopBar = new AttachmentsTopNavBar
            {
                AutomationId = "AID_AttachTopBar"
            };
            attachmentsTopBar.SetBinding(AttachmentsTopNavBar.CloseIconClickedCommandProperty, "AttachmentsTopBarCloseClicked");
            attachmentsTopBar.SetBinding(AttachmentsTopNavBar.DeleteIconClickedCommandProperty, "AttachmentsTopBarDeleteClicked");
            attachmentsTopBar.SetBinding(VisualElement.IsVisibleProperty, "IsAttachmentTopBarVisible");
            titleLayout.Children.Add(attachmentsTopBar);

            NavigationPage.SetTitleView(this, titleLayout);

            var pageLayout = new AbsoluteLayout();

            RootLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            RootLayout.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");
            AbsoluteLayout.SetLayoutBounds(RootLayout, new Rectangle(0d, 0d, 1d, 1d));
            AbsoluteLayout.SetLayoutFlags(RootLayout, AbsoluteLayoutFlags.All);

            var entityIdLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start
            };
            var entityIdView = new EntityIdView
            {
                HeightRequest = 40d,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            entityIdView.SetBinding(VisualElement.IsVisibleProperty, "ShowEntityIdView");
            entityIdLayout.Children.Add(entityIdView);
            RootLayout.Children.Add(entityIdLayout);

            var stopLayout = new StackLayout
            {
                Margin = new Thickness(10d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10d,
                VerticalOptions = LayoutOptions.Start
            };

            var stopTypeFrame = new Frame
            {
                Padding = new Thickness(0d),
                CornerRadius = 15f,
                HeightRequest = 30d,
                HorizontalOptions = LayoutOptions.Center,
                MinimumHeightRequest = 30d,
                MinimumWidthRequest = 30d,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 30d
            };
            stopTypeFrame.SetDynamicResource(BackgroundColorProperty, "PrimaryVariantColor");

            lblType = new Label
            {
                AutomationId = "AID_StopMap_StopType",
                FontAttributes = FontAttributes.Bold,
                FontSize = (double)FindStaticResource("font14"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            lblType.SetBinding(Label.TextProperty, "StopInfo.StopInitial");
            lblType.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");
            stopTypeFrame.Content = lblType;
            stopLayout.Children.Add(stopTypeFrame);

            var stopDetailsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Spacing = 0d,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            lblStopName = new Label
            {
                Margin = new Thickness(0d, 0d, 0d, 0d),
                AutomationId = "AID_StopMap_StopName",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = detailLabelStyle
            };
            lblStopName.SetBinding(Label.TextProperty, "StopInfo.StopName");
            stopDetailsLayout.Children.Add(lblStopName);

            lblStopLocation = new Label
            {
                Margin = new Thickness(0d, 0d, 0d, 0d),
                AutomationId = "AID_StopMap_StopLocation",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = detailLabelStyle
            };
            lblStopLocation.SetBinding(Label.TextProperty, "StopInfo.StopLocation");
            stopDetailsLayout.Children.Add(lblStopLocation);
            stopLayout.Children.Add(stopDetailsLayout);

            var stopIndexLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            var stopIndexLabel = new Label
            {
                AutomationId = "AID_StopsCount",
                FontSize = (double)FindStaticResource("font14"),
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            stopIndexLabel.SetBinding(Label.TextProperty, "StopInfo.StopIndexLabel");
            stopIndexLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            stopIndexLayout.Children.Add(stopIndexLabel);
            stopLayout.Children.Add(stopIndexLayout);
            RootLayout.Children.Add(stopLayout);

            var attachmentsListView = new ListView
            {
                HasUnevenRows = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsGroupingEnabled = true,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            attachmentsListView.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            attachmentsListView.SetBinding(ListView.ItemsSourceProperty, "AttachmentsGroups");
            attachmentsListView.GroupHeaderTemplate = CreateAttachmentsHeaderTemplate();
            attachmentsListView.ItemTemplate = new DataTemplate(CreateProofDocumentCell);
            RootLayout.Children.Add(attachmentsListView);

            var completeLayout = new StackLayout
            {
                Padding = new Thickness(10d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            completeLayout.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");

            var completeButton = new Button
            {
                AutomationId = "AID_Complete_Button",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = TranslateText("Complete"),
                VerticalOptions = LayoutOptions.Center
            };
            completeButton.SetBinding(Button.CommandProperty, "CompleteButtonCommand");
            completeButton.SetDynamicResource(VisualElement.StyleProperty, "buttonPositiveStyle");
            completeLayout.Children.Add(completeButton);
            RootLayout.Children.Add(completeLayout);

            pageLayout.Children.Add(RootLayout);

            bottomAttachmentsView = new ContentView
            {
                AutomationId = "AID_Attach_Options_Popup",
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(bottomAttachmentsView, new Rectangle(0d, 0d, 1d, 1d));
            AbsoluteLayout.SetLayoutFlags(bottomAttachmentsView, AbsoluteLayoutFlags.All);
            bottomAttachmentsView.SetBinding(ContentView.ContentProperty, "BottomAttachmentsView");
            bottomAttachmentsView.SetBinding(VisualElement.IsVisibleProperty, "ShowAttachOptions", BindingMode.TwoWay);
            pageLayout.Children.Add(bottomAttachmentsView);

            pageLayout.Children.Add(new LoadingView());

            Content = pageLayout;
        }

        /// <summary>
        /// Checks the page's own resources first, then falls back to the application's; that
        /// indexer throws if the key is missing there too.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private static string TranslateText(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
