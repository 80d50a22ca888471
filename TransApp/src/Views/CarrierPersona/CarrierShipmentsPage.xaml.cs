/*
 * Builds the carrier shipments screen in code: a navigation bar, a header for the current stop,
 * and pick and drop shipment lists, all bound by path to the view model. The content, a bound
 * popup overlay and a loading view share an AbsoluteLayout, with later children drawn on top.
 */
using FFImageLoading.Forms;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.ViewModels.CarrierPersona;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierShipmentsPage : Base.BaseContentPage
    {
        private CarrierShipmentsPage @this;
        /// <summary>
        /// The popup overlay, whose content and visibility are two-way bound to Popup and
        /// ShowPopup.
        /// </summary>
        private ContentView popupView;

        public CarrierShipmentsPage(CarrierShipmentsViewModel viewModel)
        {
            InitializeComponent();
            // Assigned after the tree is built, so every path binding created there resolves
            // against this view model.
            BindingContext = viewModel;
        }

        /// <summary>
        /// Shipment row: sequence, shipment number and reference; a tap opens the shipment.
        /// </summary>
        private object CreateShipmentItem()
        {
            var seq = new Label { AutomationId = "AID_ShipmentSeq" };
            seq.SetBinding(Label.TextProperty, "Seq");
            var number = new Label { HorizontalOptions = LayoutOptions.StartAndExpand };
            number.SetBinding(Label.TextProperty, "ShipmentNumber");
            number.SetBinding(AutomationIdProperty, "AID_ShipmentNumber");
            number.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            var reference = new Label();
            reference.SetBinding(Label.TextProperty, "ReferenceCodeValue");
            reference.SetBinding(AutomationIdProperty, "AID_ReferenceCodeValue");
            var row = new StackLayout
            {
                Padding = new Thickness(10, 0),
                Children = { new StackLayout { Orientation = StackOrientation.Horizontal, Children = { seq, number } }, reference }
            };
            var tap = new TapGestureRecognizer();
            // Each row's BindingContext is its shipment, so the command is read through the page's
            // view model, and the row's ShipmentId is passed as the parameter.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShipmentItemClicked", source: this));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ShipmentId");
            row.GestureRecognizers.Add(tap);
            return row;
        }

        private void InitializeComponent()
        {
            object StaticResource(string key) => Application.Current.Resources[key];
            string Translate(string key) => (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);

            NavigationPage.SetHasBackButton(this, false);
            this.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");

            var navigationBar = new NavigationBar
            {
                Title = Translate("Shipments"),
                TitleLabelFontAttributes = FontAttributes.Bold
            };
            navigationBar.SetValue(NavigationBar.ShowBackIconProperty, true);
            navigationBar.SetValue(NavigationBar.ShowMoreIconProperty, true);
            navigationBar.SetBinding(NavigationBar.MoreIconClickedCommandProperty, "NavBarMoreClicked");
            NavigationPage.SetTitleView(this, navigationBar);

            var rootLayout = new AbsoluteLayout();

            var mainLayout = new StackLayout { Spacing = 0 };
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);
            mainLayout.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");

            var entityIdView = new EntityIdView();
            entityIdView.SetBinding(HeightRequestProperty, new Binding(".", source: AppConstants.LoadIdHeightRequest));
            entityIdView.SetBinding(TranslationYProperty, new Binding(".", source: AppConstants.LoadIdTranslationY));
            entityIdView.SetBinding(IsVisibleProperty, "ShowEntityIdView");
            mainLayout.Children.Add(entityIdView);

            var scrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var contentLayout = new StackLayout();

            var stopHeaderLayout = new StackLayout { VerticalOptions = LayoutOptions.Start };
            stopHeaderLayout.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");

            var stopRowLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 10, 10, 10)
            };

            var stopInfoLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            var stopTypeFrame = new Frame
            {
                HeightRequest = 30,
                WidthRequest = 30,
                CornerRadius = 15f,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            stopTypeFrame.SetDynamicResource(BackgroundColorProperty, "PrimaryVariantColor");

            var stopTypeLabel = new Label { AutomationId = "AID_StopDetailPage_StopType" };
            stopTypeLabel.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");
            stopTypeLabel.FontSize = (double)StaticResource("font14");
            stopTypeLabel.SetBinding(Label.TextProperty, "CurrentStop.StopInitial");
            stopTypeLabel.FontAttributes = FontAttributes.Bold;
            stopTypeLabel.HorizontalOptions = LayoutOptions.Center;
            stopTypeLabel.VerticalOptions = LayoutOptions.Center;
            stopTypeFrame.Content = stopTypeLabel;
            stopInfoLayout.Children.Add(stopTypeFrame);

            var stopDetailsLayout = new StackLayout { Spacing = 3 };

            Label CreateStopDetailLabel(string path, string automationId)
            {
                var label = new Label { AutomationId = automationId };
                label.SetBinding(Label.TextProperty, path);
                label.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
                label.HorizontalOptions = LayoutOptions.StartAndExpand;
                label.HorizontalTextAlignment = TextAlignment.Start;
                label.VerticalTextAlignment = TextAlignment.Center;
                label.VerticalOptions = LayoutOptions.Center;
                label.FontSize = (double)StaticResource("font14");
                label.LineBreakMode = LineBreakMode.TailTruncation;
                label.FontFamily = (string)StaticResource("regularRoboto");
                return label;
            }

            stopDetailsLayout.Children.Add(CreateStopDetailLabel("CurrentStop.StopName", "AID_StopDetailPage_StopName"));
            stopDetailsLayout.Children.Add(CreateStopDetailLabel("CurrentStop.StopLocation", "AID_StopDetailPage_StopLocation"));
            stopDetailsLayout.Children.Add(CreateStopDetailLabel("CurrentStop.LocationID", "AID_StopDetailPage_StopLocationID"));
            stopInfoLayout.Children.Add(stopDetailsLayout);
            stopRowLayout.Children.Add(stopInfoLayout);

            var stopsCountLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };

            var stopsCountLabel = new Label { AutomationId = "AID_StopdCountLabel" };
            stopsCountLabel.SetBinding(Label.TextProperty, "StopsCount");
            stopsCountLabel.TextColor = (Color)StaticResource("OnBackgroundColor");
            stopsCountLabel.FontSize = (double)StaticResource("font14");
            stopsCountLabel.HorizontalOptions = LayoutOptions.End;
            stopsCountLabel.HorizontalTextAlignment = TextAlignment.End;
            stopsCountLabel.VerticalOptions = LayoutOptions.Center;
            stopsCountLabel.VerticalTextAlignment = TextAlignment.Center;
            stopsCountLayout.Children.Add(stopsCountLabel);
            stopRowLayout.Children.Add(stopsCountLayout);

            stopHeaderLayout.Children.Add(stopRowLayout);
            contentLayout.Children.Add(stopHeaderLayout);

            StackLayout CreateSectionHeader(string titleKey, string countPath, string visibilityPath)
            {
                var header = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(10)
                };
                header.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
                header.SetBinding(IsVisibleProperty, visibilityPath);

                var titleLabel = new Label
                {
                    Text = Translate(titleKey),
                    AutomationId = "AID_Total_Shipments_Label"
                };
                titleLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceVariantColor");
                titleLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                titleLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
                titleLabel.HorizontalOptions = LayoutOptions.Start;
                header.Children.Add(titleLabel);

                var countLabel = new Label { AutomationId = "AID_Total_Shipments_Value" };
                countLabel.SetBinding(Label.TextProperty, countPath);
                countLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
                countLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                countLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
                countLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                header.Children.Add(countLabel);

                return header;
            }

            contentLayout.Children.Add(CreateSectionHeader("Pick_Shipments", "PickShipmentsCount", "IsPickShipmentVisible_ShipmentsPage"));

            var pickShipmentsLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                Spacing = 10
            };
            BindableLayout.SetItemsSource(pickShipmentsLayout, null);
            pickShipmentsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "CurrentProcessingStop.PickShipments");
            pickShipmentsLayout.SetBinding(IsVisibleProperty, "IsPickShipmentVisible_ShipmentsPage");
            BindableLayout.SetItemTemplate(pickShipmentsLayout, new DataTemplate(CreateShipmentItem));
            contentLayout.Children.Add(pickShipmentsLayout);

            contentLayout.Children.Add(CreateSectionHeader("Drop_Shipments", "DropShipmentsCount", "IsDropShipmentVisible_ShipmentsPage"));

            var dropShipmentsLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10
            };
            dropShipmentsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "CurrentProcessingStop.DropShipments");
            dropShipmentsLayout.SetBinding(IsVisibleProperty, "IsDropShipmentVisible_ShipmentsPage");
            BindableLayout.SetItemTemplate(dropShipmentsLayout, new DataTemplate(CreateShipmentItem));
            contentLayout.Children.Add(dropShipmentsLayout);

            scrollView.Content = contentLayout;
            mainLayout.Children.Add(scrollView);
            rootLayout.Children.Add(mainLayout);

            var popup = new ContentView { AutomationId = "AID_StopDetail_Popup" };
            popup.SetBinding(ContentView.ContentProperty, "Popup", BindingMode.TwoWay);
            popup.SetBinding(IsVisibleProperty, "ShowPopup", BindingMode.TwoWay);
            popup.VerticalOptions = LayoutOptions.FillAndExpand;
            AbsoluteLayout.SetLayoutBounds(popup, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(popup, AbsoluteLayoutFlags.All);
            rootLayout.Children.Add(popup);

            rootLayout.Children.Add(new LoadingView());

            this.@this = this;
            popupView = popup;

            Content = rootLayout;
        }
    }
}
