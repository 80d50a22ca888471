/*
 * Builds a page that creates its view model from navigation parameters and stores stop history
 * rows handed in by the caller. It raises a SafeArea change whenever the page is given more height
 * than before. It also builds the shipment row template in code. Each row's labels, icon and
 * Attach button bind to properties of the row item, while their commands bind through the page's
 * BindingContext so they reach the page's view model. Most styling uses dynamic resources, so
 * theme changes reach rows already built; a few values are read once through GetStaticResource.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using TransApp.Base;
using TransApp.Config;
using TransApp.Helper;
using TransApp.Libraries.DBModels;
using TransApp.Libraries.Services;
using TransApp.Localization;
using TransApp.ViewModels.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProcessingStopPage : BaseContentPage
    {
        #region Fileds

        /// <summary>
        /// Tallest height passed to OnSizeAllocated so far; it starts at 0 and never shrinks.
        /// </summary>
        double safeHeight;
        string TerminalId = string.Empty;
        ObservableCollection<PROCESSING_STOP_HISTORY_OUTPUT> shipmentsData;
        double stopDetailsScrollposition;
        ProcessingStopsPageViewModel viewModel;
        /// <summary>
        /// Starts as an empty list, so it is not null before LoadNextPageData runs.
        /// </summary>
        List<PROCESSING_STOP_HISTORY_OUTPUT> data = new List<PROCESSING_STOP_HISTORY_OUTPUT>();
        
        PROCESSING_STOP_HISTORY_OUTPUT item;
        bool isValidationsDone;
        
        #endregion
        #region LifeCycle

        /// <summary>
        /// When paramFromPrevPage is null, neither viewModel nor BindingContext is set here, so
        /// viewModel stays null.
        /// </summary>
        public ProcessingStopPage(object[] paramFromPrevPage = null)
        {
            // Runs before BindingContext is assigned, so the XAML elements already exist and
            // inherit the new context when it is set.
            InitializeComponent();
            // The same instance is kept in viewModel and set as BindingContext, which the row
            // template's BindingContext.* command bindings resolve against.
            if (paramFromPrevPage != null)
                BindingContext = viewModel = new ProcessingStopsPageViewModel(paramFromPrevPage);
        }

        /// <summary>
        /// Notifies only on growth. For allocations of 800, then 760, then 800: the first raises
        /// SafeArea (0 → 800), the second is not greater, and the third equals 800, so neither
        /// raises again.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            // Manage safe space for top notch!
            if (height > safeHeight)
            {
                safeHeight = height;
                OnPropertyChanged("SafeArea");
            }
            // Runs after the notification, so SafeArea listeners see the new safeHeight before the
            // base layout pass.
            base.OnSizeAllocated(width, height);
        }
        #endregion

        #region Methods
        internal void LoadNextPageData(List<PROCESSING_STOP_HISTORY_OUTPUT> data)
        {
            // Stores the caller's list reference without copying it, so later changes the caller
            // makes to that list show up here.
            this.data = data;
        }

        /// <summary>
        /// Looks in the page's own Resources first and falls back to the application dictionary.
        /// The caller casts the result, so a resource of the wrong type fails at the cast.
        /// </summary>
        object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        DataTemplate CreateShipmentItemTemplate()
        {
            // The factory runs once for each row the list creates, building a new element tree
            // each time. GetStaticResource calls inside it therefore also repeat per row.
            return new DataTemplate(() =>
            {
                var seqLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // AutomationId values come from the row item, so each row's elements get per-row
                // ids for UI automation.
                seqLabel.SetBinding(Element.AutomationIdProperty, "AID_ShipmentSeq");
                seqLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
                seqLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                seqLabel.SetBinding(Label.TextProperty, "Seq");
                seqLabel.SetDynamicResource(Label.FontFamilyProperty, "boldRoboto");

                // With 24×24 size and corner radius 12 (half the side), the frame is a circle
                // around the sequence number.
                var seqFrame = new Frame
                {
                    HeightRequest = 24,
                    WidthRequest = 24,
                    CornerRadius = 12,
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Content = seqLabel
                };
                seqFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "CircleShipmentNumberBgColor");

                var shipmentNumberLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                shipmentNumberLabel.SetBinding(Label.TextProperty, "ShipmentNumber");
                shipmentNumberLabel.SetBinding(Element.AutomationIdProperty, "AID_ShipmentNumber");
                shipmentNumberLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
                shipmentNumberLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                shipmentNumberLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");

                var numberLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                numberLayout.Children.Add(seqFrame);
                numberLayout.Children.Add(shipmentNumberLabel);
                // Left half of headerGrid. The attachments block takes column 1.
                Grid.SetColumn(numberLayout, 0);

                var shipmentAttachIcon = new SvgCachedImage
                {
                    VerticalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    WidthRequest = 24,
                    HeightRequest = 24
                };
                shipmentAttachIcon.SetBinding(Element.AutomationIdProperty, "AID_ShipmentAttachIcon");
                // The binding's source is the fixed ImageConstants.AttachFileIcon rather than the
                // row item, so every row shows the same icon after the imagetosvg converter turns
                // it into an image source.
                shipmentAttachIcon.SetBinding(CachedImage.SourceProperty, new Binding(".", converter: (IValueConverter)GetStaticResource("imagetosvg"), source: ImageConstants.AttachFileIcon));
                var attachIconTap = new TapGestureRecognizer();
                // The row's BindingContext is the item, so the source is the page itself and the
                // path goes through its BindingContext to reach the view model's command.
                attachIconTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShipmentAttachmentIconClicked", source: this));
                // Passes the whole row item as the parameter, whereas View Details and Attach pass
                // only ShipmentId.
                attachIconTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                shipmentAttachIcon.GestureRecognizers.Add(attachIconTap);

                var attachmentsCountLabel = new Label
                {
                    FontFamily = (string)GetStaticResource("semiBoldRoboto"),
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                attachmentsCountLabel.SetBinding(Label.TextProperty, "NumOfAttachments");
                attachmentsCountLabel.SetBinding(Element.AutomationIdProperty, "AID_AttachmentsCount");
                attachmentsCountLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                attachmentsCountLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");

                var attachmentsLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.End,
                    Spacing = 2,
                    Padding = new Thickness(0, 0, 10, 0)
                };
                attachmentsLayout.Children.Add(shipmentAttachIcon);
                attachmentsLayout.Children.Add(attachmentsCountLabel);
                Grid.SetColumn(attachmentsLayout, 1);

                var headerGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
                // Two star columns split the header width equally between the number block and the
                // attachments block.
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.Children.Add(numberLayout);
                headerGrid.Children.Add(attachmentsLayout);

                var referenceCodeLabel = new Label
                {
                    FontFamily = (string)GetStaticResource("regularRoboto"),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                referenceCodeLabel.SetBinding(Label.TextProperty, "ReferenceCodeValue");
                referenceCodeLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
                referenceCodeLabel.SetBinding(Element.AutomationIdProperty, "AID_ReferenceCodeValue");
                referenceCodeLabel.SetDynamicResource(Label.FontSizeProperty, "font14");

                var referenceCodeLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(0, 0, 0, 5)
                };
                // Visibility of the whole reference line comes from the stringLengthToBool
                // converter applied to ReferenceCodeValue.
                referenceCodeLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReferenceCodeValue", converter: (IValueConverter)GetStaticResource("stringLengthToBool")));
                referenceCodeLayout.Children.Add(referenceCodeLabel);

                // Never shown. It only carries the ShipmentId text and its AutomationId inside the
                // row.
                var shipmentIdLabel = new Label { IsVisible = false };
                shipmentIdLabel.SetBinding(Element.AutomationIdProperty, "AID_ShipmentID");
                shipmentIdLabel.SetBinding(Label.TextProperty, "ShipmentId");

                var viewDetailsLabel = new Label
                {
                    Text = (string)new TranslateExtension { Text = "View_Details" }.ProvideValue(null),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Bold
                };
                viewDetailsLabel.SetBinding(Element.AutomationIdProperty, "AID_ViewDetails");
                viewDetailsLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
                viewDetailsLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                viewDetailsLabel.SetDynamicResource(Label.FontFamilyProperty, "boldRoboto");
                var viewDetailsTap = new TapGestureRecognizer();
                viewDetailsTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShipmentViewDetailsClicked", source: this));
                // Sends only ShipmentId to the view model's details command.
                viewDetailsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ShipmentId");
                viewDetailsLabel.GestureRecognizers.Add(viewDetailsTap);

                var attachButton = new Button
                {
                    Text = (string)new TranslateExtension { Text = "Attach" }.ProvideValue(null),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(30, 0, 0, 0)
                };
                attachButton.SetBinding(Element.AutomationIdProperty, "AID_BtnAttach");
                attachButton.SetDynamicResource(Button.TextColorProperty, "PrimaryColor");
                attachButton.SetDynamicResource(Button.FontSizeProperty, "font14");
                attachButton.SetDynamicResource(Button.FontFamilyProperty, "boldRoboto");
                // The Attach button's visibility follows the item's IsShipmentAttachVisible,
                // independent of the always-visible View Details label.
                attachButton.SetBinding(VisualElement.IsVisibleProperty, "IsShipmentAttachVisible");
                // Like the other commands, this goes through the page's BindingContext, so
                // viewModel must be set for the button to act.
                attachButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ShipmentAttachButtonClicked", source: this));
                attachButton.SetBinding(Button.CommandParameterProperty, "ShipmentId");

                var actionsLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Padding = new Thickness(0, 2, 10, 0)
                };
                actionsLayout.Children.Add(shipmentIdLabel);
                actionsLayout.Children.Add(viewDetailsLabel);
                actionsLayout.Children.Add(attachButton);

                // TranslationX of -5 moves the line left into the root layout's 10-unit left
                // padding, so it starts closer to the edge than the text.
                var separator = new BoxView
                {
                    TranslationX = -5,
                    Margin = new Thickness(0, 10, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Height is bound with path "." to the constant AppConstants.BoxviewHeightRequest
                // as its source, so every row's separator uses that same value.
                separator.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", source: AppConstants.BoxviewHeightRequest));
                separator.SetDynamicResource(BoxView.ColorProperty, "BackgroundColor");

                var rootLayout = new StackLayout
                {
                    Padding = new Thickness(10, 0, 0, 0),
                    Margin = new Thickness(0, 10, 0, 10)
                };
                // Children stack top to bottom: header, reference code, actions, then separator.
                // Reordering these adds changes the visual order of the row.
                rootLayout.Children.Add(headerGrid);
                rootLayout.Children.Add(referenceCodeLayout);
                rootLayout.Children.Add(actionsLayout);
                rootLayout.Children.Add(separator);
                return rootLayout;
            });
        }

        #endregion
    }
}
