/*
 * Builds the carrier proof-processing screen in code: stop details, a grouped attachments list, a
 * complete button and an attachment-options overlay, all bound to the view model given to the
 * constructor. The title area holds two bars. IsAttachmentTopBarVisible shows the attachments bar,
 * and the navigation bar gets the inverse of the same value, so only one bar shows at a time.
 */
using TransApp.Base;
using TransApp.Localization;
using TransApp.ViewModels.CarrierPersona;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    public partial class CarrierProofProcessingPage : BaseContentPage
    {
        private NavigationBar NavBar;
        private AttachmentsTopNavBar attachmentsTopBar;
        private StackLayout RootLayout;
        private Label lblType;
        private Label lblStopName;
        private Label lblStopLocation;
        private ContentView bottomAttachmentsView;

        public CarrierProofProcessingPage(CarrierProofProcessingViewModel viewModel)
        {
            // The document rows bind their commands through the page registered as "this".
            var nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);
            ((INameScope)nameScope).RegisterName("this", this);
            InitializeComponent();
            BindingContext = viewModel;
        }

        private sealed partial class aia
        {
            internal object[] parentValues;
        }

        /// <summary>
        /// Each row template comes from aia, seeded with this page as its only parent value.
        /// </summary>
        private object LoadItemTemplate() => new aia { parentValues = new object[] { this } }.LoadDataTemplate();

        private object LoadGroupHeaderTemplate()
        {
            var heading = new Label { Margin = new Thickness(10), AutomationId = "AID_AttachHeading" };
            heading.SetBinding(Label.TextProperty, "Heading");
            heading.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            return new ViewCell { View = heading };
        }

        private object LoadSelectionModeTemplate() => new AttachmentsSelectionModeTemplate();

        private object LoadNonSelectionModeTemplate() => new Attachments_NonSelectionMode_Template();

        /// <summary>
        /// RootLayout, the options overlay and the loading view share one full-size absolute
        /// layout. Later children draw above earlier ones, so the loading view covers everything.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("SelectionModeTemplate", new DataTemplate(LoadSelectionModeTemplate));
            Resources.Add("NonSelectionModeTemplate", new DataTemplate(LoadNonSelectionModeTemplate));

            var headingLabelStyle = new Style(typeof(Label));
            headingLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnSurfaceColor") });
            headingLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("font14") });
            headingLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("regularRoboto") });
            Resources.Add("HeadingLabelStyle", headingLabelStyle);

            var detailLabelStyle = new Style(typeof(Label)) { BasedOn = headingLabelStyle };
            detailLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnBackgroundColor") });
            Resources.Add("DetailLabelStyle", detailLabelStyle);

            var valueLabelStyle = new Style(typeof(Label));
            valueLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnBackgroundColor") });
            valueLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("font16") });
            valueLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("regularRoboto") });
            Resources.Add("ValueLabelStyle", valueLabelStyle);

            SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            NavigationPage.SetHasBackButton(this, false);

            // Title view
            var titleView = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            NavBar = new NavigationBar
            {
                Title = Translate("StopSummary_ProofProc"),
                AutomationId = "AID_NavBar"
            };
            NavBar.SetBinding(NavigationBar.ShowQRScanIconProperty, new Binding("ShowQrIcon"));
            NavBar.SetBinding(IsVisibleProperty, new Binding("IsAttachmentTopBarVisible",
                converter: (IValueConverter)FindStaticResource("inverseBooleanConverter")));
            NavBar.SetBinding(NavigationBar.QrScanIconClickedCommandProperty, new Binding("NavBarQrClicked"));
            titleView.Children.Add(NavBar);

            attachmentsTopBar = new AttachmentsTopNavBar
            {
                AutomationId = "AID_AttachTopBar"
            };
            attachmentsTopBar.SetBinding(AttachmentsTopNavBar.CloseIconClickedCommandProperty, new Binding("AttachmentsTopBarCloseClicked"));
            attachmentsTopBar.SetBinding(AttachmentsTopNavBar.DeleteIconClickedCommandProperty, new Binding("AttachmentsTopBarDeleteClicked"));
            attachmentsTopBar.SetBinding(IsVisibleProperty, new Binding("IsAttachmentTopBarVisible"));
            titleView.Children.Add(attachmentsTopBar);

            NavigationPage.SetTitleView(this, titleView);

            // Page content
            var absoluteLayout = new AbsoluteLayout();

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
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TranslationY = -1d
            };
            entityIdView.SetBinding(IsVisibleProperty, new Binding("ShowEntityIdView"));
            entityIdLayout.Children.Add(entityIdView);
            RootLayout.Children.Add(entityIdLayout);

            // Stop information
            var stopInfoLayout = new StackLayout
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
            lblType.SetBinding(Label.TextProperty, new Binding("StopInfo.StopInitial"));
            lblType.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");
            stopTypeFrame.Content = lblType;
            stopInfoLayout.Children.Add(stopTypeFrame);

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
            lblStopName.SetBinding(Label.TextProperty, new Binding("StopInfo.StopName"));
            stopDetailsLayout.Children.Add(lblStopName);

            lblStopLocation = new Label
            {
                Margin = new Thickness(0d, 0d, 0d, 0d),
                AutomationId = "AID_StopMap_StopLocation",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = detailLabelStyle
            };
            lblStopLocation.SetBinding(Label.TextProperty, new Binding("StopInfo.StopLocation"));
            stopDetailsLayout.Children.Add(lblStopLocation);

            var lblStopLocationId = new Label
            {
                Margin = new Thickness(0d, 0d, 0d, 0d),
                AutomationId = "AID_StopMap_StopLocationID",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = detailLabelStyle
            };
            lblStopLocationId.SetBinding(Label.TextProperty, new Binding("StopInfo.LocationID"));
            stopDetailsLayout.Children.Add(lblStopLocationId);

            stopInfoLayout.Children.Add(stopDetailsLayout);

            var stopIndexLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            var lblStopIndex = new Label
            {
                AutomationId = "AID_StopsCount",
                FontSize = (double)FindStaticResource("font14"),
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            lblStopIndex.SetBinding(Label.TextProperty, new Binding("StopInfo.StopIndexLabel"));
            lblStopIndex.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            stopIndexLayout.Children.Add(lblStopIndex);
            stopInfoLayout.Children.Add(stopIndexLayout);

            RootLayout.Children.Add(stopInfoLayout);

            // Attachments
            var attachmentsList = new ListView
            {
                HasUnevenRows = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsGroupingEnabled = true,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.FillAndExpand,
                GroupHeaderTemplate = new DataTemplate(LoadGroupHeaderTemplate),
                ItemTemplate = new DataTemplate(LoadItemTemplate)
            };
            attachmentsList.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            attachmentsList.SetBinding(ListView.ItemsSourceProperty, new Binding("AttachmentsGroups"));
            RootLayout.Children.Add(attachmentsList);

            // Complete button
            var buttonLayout = new StackLayout
            {
                Padding = new Thickness(10d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            buttonLayout.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");

            var completeButton = new Button
            {
                AutomationId = "AID_Complete_Button",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = Translate("Complete"),
                VerticalOptions = LayoutOptions.Center
            };
            completeButton.SetBinding(Button.CommandProperty, new Binding("CompleteButtonCommand"));
            completeButton.SetDynamicResource(StyleProperty, "buttonPositiveStyle");
            buttonLayout.Children.Add(completeButton);
            RootLayout.Children.Add(buttonLayout);

            absoluteLayout.Children.Add(RootLayout);

            // Attachment options overlay
            bottomAttachmentsView = new ContentView
            {
                AutomationId = "AID_Attach_Options_Popup",
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(bottomAttachmentsView, new Rectangle(0d, 0d, 1d, 1d));
            AbsoluteLayout.SetLayoutFlags(bottomAttachmentsView, AbsoluteLayoutFlags.All);
            bottomAttachmentsView.SetBinding(ContentView.ContentProperty, new Binding("BottomAttachmentsView"));
            bottomAttachmentsView.SetBinding(IsVisibleProperty, new Binding("ShowAttachOptions", BindingMode.TwoWay));
            absoluteLayout.Children.Add(bottomAttachmentsView);

            absoluteLayout.Children.Add(new LoadingView());

            Content = absoluteLayout;
        }

        private static object FindStaticResource(string key)
        {
            // Only the application-level dictionary is searched, so callers that cast the result,
            // such as the double font sizes, depend on that resource's type.
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // The markup extension is invoked directly with no service provider, and its result is
            // cast to string.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
