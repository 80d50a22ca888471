/*
 * Builds this view in code: stacked driver, tractor and freight cards, then a two-by-two grid of
 * load-detail tiles, all assigned to Content.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Views.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents.CarrierViewComponents
{
    public partial class DriverInfoView : ContentView
    {

        void InitializeComponent()
        {
            @this = this;

            var rootLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0d
            };

            // Driver section
            var driverInfoLayout = new StackLayout();
            driverInfoLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDriverInfoVisible", source: this));

            var driverInfoFrame = new ElevatedFrame
            {
                Padding = new Thickness(0d),
                Margin = new Thickness(0d, 10d, 0d, 0d),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false
            };

            var driverRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10d, 10d, 10d, 5d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var profileImage = new CachedImage
            {
                AutomationId = "AID_Nav_Profile",
                Aspect = Aspect.AspectFit,
                HeightRequest = 45d,
                WidthRequest = 45d,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            profileImage.SetValue(CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter()
                .ConvertFromInvariantString(ImageConstants.ProfileIcon));
            profileImage.Transformations.Add(new RoundedTransformation { Radius = 250d });
            imgProfilePic = profileImage;
            driverRow.Children.Add(profileImage);

            var driverNamesLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(10d, 0d, 0d, 0d),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var driverNameLabel = new Label
            {
                Text = "driverName",
                AutomationId = "AID_DriverName"
            };
            driverNameLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            driverNameLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
            driverNameLabel.FontFamily = (string)FindStaticResource("boldRoboto");
            driverNameLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            driverNamesLayout.Children.Add(driverNameLabel);

            var driverDetailLabel = new Label { Text = "driver A" };
            driverDetailLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryColor");
            driverDetailLabel.SetDynamicResource(Label.FontSizeProperty, "font12");
            driverDetailLabel.AutomationId = "AID_TractorNumber";
            driverDetailLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            driverNamesLayout.Children.Add(driverDetailLabel);
            driverRow.Children.Add(driverNamesLayout);

            var driverActionLayout = new StackLayout { HorizontalOptions = LayoutOptions.End };
            driverActionLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("isActive"));
            driverActionLayout.Orientation = StackOrientation.Horizontal;
            driverActionLayout.VerticalOptions = LayoutOptions.FillAndExpand;

            var arrowIcon = new SvgCachedImage
            {
                Style = (Style)FindStaticResource("IconStyle"),
                HorizontalOptions = LayoutOptions.End
            };
            arrowIcon.SetBinding(CachedImage.SourceProperty, new Binding(".",
                converter: (IValueConverter)FindStaticResource("imagetosvg"),
                source: ImageConstants.NextIcon_Blue));

            var arrowTap = new TapGestureRecognizer();
            arrowTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("DriverInfoArrowClickedCommand", source: this));
            arrowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            arrowIcon.GestureRecognizers.Add(arrowTap);
            driverActionLayout.Children.Add(arrowIcon);
            driverRow.Children.Add(driverActionLayout);

            driverInfoFrame.Content = driverRow;
            driverInfoLayout.Children.Add(driverInfoFrame);
            rootLayout.Children.Add(driverInfoLayout);

            // Tractor section with chat icon
            var tractorLayout = new StackLayout();
            var tractorFrame = new ElevatedFrame
            {
                Padding = new Thickness(0d),
                Margin = new Thickness(0d, 10d, 0d, 0d),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false
            };
            var tractorRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10d, 10d, 10d, 5d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var tractorTextLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(10d, 0d),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var tractorTitleLabel = new Label
            {
                Text = "Tractor Number",
                AutomationId = "AID_DriverName"
            };
            tractorTitleLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            tractorTitleLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
            tractorTitleLabel.FontFamily = (string)FindStaticResource("boldRoboto");
            tractorTitleLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            tractorTextLayout.Children.Add(tractorTitleLabel);

            var tractorValueLabel = new Label { Text = "2333333333" };
            tractorValueLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryColor");
            tractorValueLabel.SetDynamicResource(Label.FontSizeProperty, "font12");
            tractorValueLabel.AutomationId = "AID_TractorNumber";
            tractorValueLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            tractorTextLayout.Children.Add(tractorValueLabel);
            tractorRow.Children.Add(tractorTextLayout);

            var tractorActionLayout = new StackLayout { HorizontalOptions = LayoutOptions.End };
            tractorActionLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("isActive"));
            tractorActionLayout.Orientation = StackOrientation.Horizontal;
            tractorActionLayout.VerticalOptions = LayoutOptions.FillAndExpand;

            var tractorChatIcon = new SvgCachedImage
            {
                Style = (Style)FindStaticResource("IconStyle"),
                HorizontalOptions = LayoutOptions.End
            };
            tractorChatIcon.SetBinding(CachedImage.SourceProperty, new Binding(".",
                converter: (IValueConverter)FindStaticResource("imagetosvg"),
                source: ImageConstants.ChatIcon));
            tractorActionLayout.Children.Add(tractorChatIcon);
            tractorRow.Children.Add(tractorActionLayout);

            tractorFrame.Content = tractorRow;
            tractorLayout.Children.Add(tractorFrame);
            rootLayout.Children.Add(tractorLayout);

            // Tractor section without icon
            var secondTractorLayout = new StackLayout();
            var secondTractorFrame = new ElevatedFrame
            {
                Padding = new Thickness(0d),
                Margin = new Thickness(0d, 10d, 0d, 0d),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false
            };
            var secondTractorRow = new StackLayout
            {
                Margin = new Thickness(10d, 10d, 10d, 5d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var secondTractorTextLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(10d, 0d),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var secondTractorTitleLabel = new Label
            {
                Text = "Tractor Number",
                AutomationId = "AID_DriverName"
            };
            secondTractorTitleLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            secondTractorTitleLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
            secondTractorTitleLabel.FontFamily = (string)FindStaticResource("boldRoboto");
            secondTractorTitleLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            secondTractorTextLayout.Children.Add(secondTractorTitleLabel);

            var secondTractorValueLabel = new Label { Text = "2333333333" };
            secondTractorValueLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryColor");
            secondTractorValueLabel.SetDynamicResource(Label.FontSizeProperty, "font12");
            secondTractorValueLabel.AutomationId = "AID_TractorNumber";
            secondTractorValueLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            secondTractorTextLayout.Children.Add(secondTractorValueLabel);
            secondTractorRow.Children.Add(secondTractorTextLayout);

            secondTractorFrame.Content = secondTractorRow;
            secondTractorLayout.Children.Add(secondTractorFrame);
            rootLayout.Children.Add(secondTractorLayout);

            // Freight charge section
            var freightLayout = new StackLayout();
            var freightFrame = new ElevatedFrame
            {
                Padding = new Thickness(0d),
                Margin = new Thickness(0d, 10d, 0d, 0d),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false
            };
            var freightRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10d, 10d, 10d, 5d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var freightTextLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(10d, 0d),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var freightTitleLabel = new Label
            {
                Text = "Total Freight Change",
                AutomationId = "AID_DriverName"
            };
            freightTitleLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            freightTitleLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
            freightTitleLabel.FontFamily = (string)FindStaticResource("boldRoboto");
            freightTitleLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            freightTextLayout.Children.Add(freightTitleLabel);

            var freightValueLabel = new Label { Text = "2333333.333 USD" };
            freightValueLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryColor");
            freightValueLabel.SetDynamicResource(Label.FontSizeProperty, "font12");
            freightValueLabel.AutomationId = "AID_TractorNumber";
            freightValueLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            freightTextLayout.Children.Add(freightValueLabel);
            freightRow.Children.Add(freightTextLayout);

            var freightActionLayout = new StackLayout { HorizontalOptions = LayoutOptions.End };
            freightActionLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("isActive"));
            freightActionLayout.Orientation = StackOrientation.Horizontal;
            freightActionLayout.VerticalOptions = LayoutOptions.FillAndExpand;

            var freightChatIcon = new SvgCachedImage
            {
                Style = (Style)FindStaticResource("IconStyle"),
                HorizontalOptions = LayoutOptions.End
            };
            freightChatIcon.SetBinding(CachedImage.SourceProperty, new Binding(".",
                converter: (IValueConverter)FindStaticResource("imagetosvg"),
                source: ImageConstants.ChatIcon));
            freightActionLayout.Children.Add(freightChatIcon);
            freightRow.Children.Add(freightActionLayout);

            freightFrame.Content = freightRow;
            freightLayout.Children.Add(freightFrame);
            rootLayout.Children.Add(freightLayout);

            // Load detail tiles
            var tilesGrid = new Grid
            {
                RowSpacing = 10d,
                Padding = new Thickness(0d, 10d, 0d, 0d),
                ColumnSpacing = 20d
            };
            tilesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            tilesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            tilesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
            tilesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });

            var palletsFrame = new ElevatedFrame
            {
                HeightRequest = 60d,
                Padding = new Thickness(0d),
                CornerRadius = 5f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false
            };
            Grid.SetRow(palletsFrame, 0);
            Grid.SetColumn(palletsFrame, 0);
            var palletsLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            var palletsTitleLabel = new Label
            {
                AutomationId = "AID_TenderDetail_NumOfShipments",
                Style = (Style)FindStaticResource("GrayNormalLabelStyle"),
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "TripDetail_NumOfPallets" }).ProvideValue(null),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            palletsLayout.Children.Add(palletsTitleLabel);
            var palletsValueLabel = new Label
            {
                AutomationId = "AID_TenderDetail_NumOfShipmentsValue",
                Style = (Style)FindStaticResource("BlackHeadingLabelStyle")
            };
            palletsValueLabel.SetBinding(Label.TextProperty, new Binding("CarrierTenderedLoadModel.loadDetails.pallets"));
            palletsValueLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            palletsLayout.Children.Add(palletsValueLabel);
            palletsFrame.Content = palletsLayout;
            tilesGrid.Children.Add(palletsFrame);

            var piecesFrame = new ElevatedFrame
            {
                HeightRequest = 60d,
                Padding = new Thickness(0d),
                CornerRadius = 5f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false
            };
            Grid.SetRow(piecesFrame, 0);
            Grid.SetColumn(piecesFrame, 1);
            var piecesLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            var piecesTitleLabel = new Label
            {
                AutomationId = "AID_TenderDetail_WeightTile",
                Style = (Style)FindStaticResource("GrayNormalLabelStyle"),
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "TripDetail_NumOfPieces" }).ProvideValue(null),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            piecesLayout.Children.Add(piecesTitleLabel);
            var piecesValueLabel = new Label
            {
                AutomationId = "AID_TenderDetail_WeightValue",
                Style = (Style)FindStaticResource("BlackHeadingLabelStyle")
            };
            piecesValueLabel.SetBinding(Label.TextProperty, new Binding("CarrierTenderedLoadModel.loadDetails.pieces"));
            piecesValueLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            piecesLayout.Children.Add(piecesValueLabel);
            piecesFrame.Content = piecesLayout;
            tilesGrid.Children.Add(piecesFrame);

            var weightFrame = new ElevatedFrame
            {
                HeightRequest = 60d,
                Padding = new Thickness(0d),
                CornerRadius = 5f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false
            };
            Grid.SetRow(weightFrame, 1);
            Grid.SetColumn(weightFrame, 1);
            var weightLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            var weightTitleLabel = new Label { AutomationId = "AID_TenderDetail_NumOfPieces" };
            weightTitleLabel.SetBinding(Label.TextProperty, new Binding("WeightTitle"));
            weightTitleLabel.Style = (Style)FindStaticResource("GrayNormalLabelStyle");
            weightTitleLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            weightLayout.Children.Add(weightTitleLabel);
            var weightValueLabel = new Label
            {
                AutomationId = "AID_TenderDetail_NumOfPeicesValue",
                Style = (Style)FindStaticResource("BlackHeadingLabelStyle")
            };
            weightValueLabel.SetBinding(Label.TextProperty, new Binding("CarrierTenderedLoadModel.loadDetails.weight"));
            weightValueLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            weightLayout.Children.Add(weightValueLabel);
            weightFrame.Content = weightLayout;
            tilesGrid.Children.Add(weightFrame);

            var shipmentsFrame = new ElevatedFrame
            {
                HeightRequest = 60d,
                Padding = new Thickness(0d),
                CornerRadius = 5f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false
            };
            Grid.SetRow(shipmentsFrame, 1);
            Grid.SetColumn(shipmentsFrame, 0);
            var shipmentsLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            var shipmentsTitleLabel = new Label
            {
                AutomationId = "AID_TenderDetail_NumOfPallets",
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "TripDetail_NumOfShipments" }).ProvideValue(null),
                Style = (Style)FindStaticResource("GrayNormalLabelStyle"),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            shipmentsLayout.Children.Add(shipmentsTitleLabel);
            var shipmentsValueLabel = new Label
            {
                AutomationId = "AID_TenderDetail_NumOfPalletsValue",
                Style = (Style)FindStaticResource("BlackHeadingLabelStyle")
            };
            shipmentsValueLabel.SetBinding(Label.TextProperty, new Binding("CarrierTenderedLoadModel.loadDetails.numOfShipments"));
            shipmentsValueLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            shipmentsLayout.Children.Add(shipmentsValueLabel);
            shipmentsFrame.Content = shipmentsLayout;
            tilesGrid.Children.Add(shipmentsFrame);

            rootLayout.Children.Add(tilesGrid);
            Content = rootLayout;
        }

        private static object FindStaticResource(string key)
        {
            object value = null;
            // A missing application or key leaves value null, so lookups return null rather than
            // throwing.
            Application.Current?.Resources?.TryGetValue(key, out value);
            return value;
        }
    }
}
