/*
 * Builds the carrier landing page, whose tenderedList shows one card per tendered load from an
 * item template built in code rather than XAML. The constructor binds the page to a
 * CarrierHomeViewModel and then installs the template. Every card binds to properties under each
 * item's Entity. Tapping a card runs the page view model's TenderedItemClickCmd with that item,
 * and toggling its checkbox runs CheckBoxChangedCommand. Resources are looked up first on the page
 * and then on the application, and fixed captions come from TranslateExtension. The RoundTrip flag
 * decides whether a card shows end date and destination or the farthest city.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.ViewModels.CarrierPersona;
using TransApp.Views.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static TransApp.Helper.AppConstants;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierLandingPage : BaseContentPage
    {
        /// <summary>
        /// Holds the same instance that becomes BindingContext, so the checkbox handler can run its
        /// command without casting BindingContext.
        /// </summary>
        private readonly CarrierHomeViewModel _viewModel;

        public CarrierLandingPage(CarrierHomeViewModel viewModel)
        {
            // Must run first: it creates tenderedList, which the template assignment below needs.
            InitializeComponent();
            IsBackButtonDisabled = true;
            // The chained assignment makes the field and BindingContext one object, which lets the
            // card bindings with source this and path BindingContext.TenderedItemClickCmd reach
            // this view model.
            BindingContext = _viewModel = viewModel;
            // The template is set after BindingContext so the first cells it builds already find
            // the page's view model through their tap bindings.
            tenderedList.ItemTemplate = CreateTenderedItemTemplate();
        }

        /// <summary>
        /// A checked tender updates the selection count and the accept/decline bar.
        /// </summary>
        private void CheckBox_Changed(object sender, CheckedChangedEventArgs e)
        {
            // Passes null, and sender and e are ignored, so the view model has to work out the
            // selection from the items' own IsChecked values. CheckedChanged is raised on any
            // change to IsChecked, including one pushed in by the binding when a cell gets its
            // item, so this command can run without a tap.
            _viewModel.CheckBoxChangedCommand.Execute(null);
        }

        private DataTemplate CreateTenderedItemTemplate()
        {
            // The factory runs once for each cell the list creates, so resource lookups and the
            // whole control tree are repeated for every cell.
            return new DataTemplate(() =>
            {
                // FindStaticResource returns null for an unknown key, and casting null gives null,
                // so a missing converter leaves the bindings below without a converter instead of
                // throwing.
                var imageToSvg = (IValueConverter)FindStaticResource("imagetosvg");
                var inverter = (IValueConverter)FindStaticResource("inverter");
                // Tablet gets 16, phone gets 14, and any other idiom gets -1, which is the
                // Xamarin.Forms default meaning no size request, so the icon sizes itself there.
                double iconSize = Device.Idiom == TargetIdiom.Tablet ? 16d : Device.Idiom == TargetIdiom.Phone ? 14d : -1d;

                var card = new ElevatedFrame
                {
                    Padding = new Thickness(0),
                    CornerRadius = 10f,
                    Margin = new Thickness(0, 0, 0, 10)
                };
                AutomationProperties.SetName(card, "TenderedCard");
                // Each card takes its AutomationId from its own item, so cards in the same list
                // can be told apart.
                card.SetBinding(Element.AutomationIdProperty, "Entity.CardAutomationId");

                var tapGesture = new TapGestureRecognizer();
                // The cell's BindingContext is the item, so the command is reached through the
                // page instead. The parameter path "." passes the whole item, not its Entity.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TenderedItemClickCmd", source: this));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                card.GestureRecognizers.Add(tapGesture);

                var content = new StackLayout
                {
                    Padding = new Thickness(0, 0, 0, 10)
                };

                // Header: load id, round trip marker, selection
                var headerGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    Padding = new Thickness(10, 10, 10, 0)
                };
                // Three equal star columns: at a width of 300 each is 100. The load ID spans all
                // three, the round-trip marker takes the middle one and the checkbox the right
                // one, so they overlap the ID label.
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                // WidthRequest 180 with tail truncation caps the ID's width so a long ID ends in
                // an ellipsis and takes less room from the marker and checkbox over it.
                var lblTenderedLoadId = new Label
                {
                    StyleId = "lblTenderedLoadId",
                    Style = (Style)FindStaticResource("LoadIDLabelStyle"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 5, 0, 5),
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    WidthRequest = 180
                };
                Grid.SetColumn(lblTenderedLoadId, 0);
                Grid.SetColumnSpan(lblTenderedLoadId, 3);
                AutomationProperties.SetIsInAccessibleTree(lblTenderedLoadId, true);
                lblTenderedLoadId.SetBinding(Element.AutomationIdProperty, "Entity.AID_AssignmentID");
                lblTenderedLoadId.SetBinding(Label.TextProperty, "Entity.LoadIDText");
                headerGrid.Children.Add(lblTenderedLoadId);

                var roundTripLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Horizontal
                };
                Grid.SetColumn(roundTripLayout, 1);
                // The whole marker, icon and caption, shows only when Entity.RoundTrip is true.
                roundTripLayout.SetBinding(VisualElement.IsVisibleProperty, "Entity.RoundTrip");
                roundTripLayout.SetBinding(Element.AutomationIdProperty, "Entity.AID_RoundTrip");

                var roundTripIcon = new SvgCachedImage
                {
                    Style = (Style)FindStaticResource("IconStyle")
                };
                // Path "." with a fixed source hands the constant itself to the imagetosvg
                // converter, so the icon does not depend on the item's data.
                roundTripIcon.SetBinding(CachedImage.SourceProperty, new Binding(".", converter: imageToSvg, source: ImageConstants.RoundTripIcon));
                roundTripLayout.Children.Add(roundTripIcon);

                // The caption is translated once when the cell is built and stored as plain Text,
                // not bound.
                var roundTripLabel = new Label
                {
                    Text = Translate("Round_Trips"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    AutomationId = "AID_RoundTripIcon",
                    FontFamily = (string)FindStaticResource("semiBoldRoboto")
                };
                // Dynamic resources keep following later changes to these keys, unlike values read
                // through FindStaticResource, which are copied once per cell.
                roundTripLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryVariantColor");
                roundTripLabel.SetDynamicResource(Label.FontSizeProperty, "font12");
                roundTripLayout.Children.Add(roundTripLabel);
                headerGrid.Children.Add(roundTripLayout);

                var selectCheckBox = new CheckBox
                {
                    HorizontalOptions = LayoutOptions.End
                };
                Grid.SetColumn(selectCheckBox, 2);
                selectCheckBox.SetBinding(VisualElement.IsVisibleProperty, "Entity.IsSelectVisible");
                // CheckBox.IsChecked binds two-way by default, so a tap writes back to
                // Entity.IsChecked as well as raising CheckedChanged.
                selectCheckBox.SetBinding(CheckBox.IsCheckedProperty, "Entity.IsChecked");
                // Each checkbox built by the template is subscribed to this page's handler.
                selectCheckBox.CheckedChanged += CheckBox_Changed;
                // On iOS only, a right margin of -15 pushes the box past the grid's right padding
                // of 10, and the height is fixed at 28.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    selectCheckBox.Margin = new Thickness(0, 0, -15, 0);
                    selectCheckBox.HeightRequest = 28;
                }
                headerGrid.Children.Add(selectCheckBox);
                content.Children.Add(headerGrid);

                // Details: cities, dates, equipment and stops
                var detailsGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(10, 5, 10, 0),
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                // Four auto-height rows hold captions, cities, dates, and equipment with stops.
                // The two star columns split the width evenly between the left and right sides.
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var startLabel = new Label
                {
                    Margin = new Thickness(0, 0, 0, 2),
                    Text = Translate("Start"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    AutomationId = "AID_StartDate",
                    FontFamily = (string)FindStaticResource("regularRoboto"),
                    HorizontalTextAlignment = TextAlignment.Start
                };
                Grid.SetRow(startLabel, 0);
                Grid.SetColumn(startLabel, 0);
                startLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceVariantColor");
                startLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                detailsGrid.Children.Add(startLabel);

                var endLabel = new Label
                {
                    Margin = new Thickness(0, 0, 0, 2),
                    Text = Translate("End"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    AutomationId = "AID_EndDate",
                    FontFamily = (string)FindStaticResource("regularRoboto"),
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(endLabel, 0);
                Grid.SetColumn(endLabel, 1);
                // The end caption shares row 0, column 1 with the farthest-city caption. This one
                // passes RoundTrip through the inverter resource, while the other binds RoundTrip
                // directly, so the flag picks which caption shows.
                endLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Entity.RoundTrip", converter: inverter));
                endLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceVariantColor");
                endLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                detailsGrid.Children.Add(endLabel);

                var farthestCityLabel = new Label
                {
                    Margin = new Thickness(0, 0, 0, 2),
                    Text = Translate("Farthest_City"),
                    AutomationId = "AID_Farthest_City_lbl",
                    FontFamily = (string)FindStaticResource("regularRoboto"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(farthestCityLabel, 0);
                Grid.SetColumn(farthestCityLabel, 1);
                farthestCityLabel.SetBinding(VisualElement.IsVisibleProperty, "Entity.RoundTrip");
                farthestCityLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceVariantColor");
                farthestCityLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                detailsGrid.Children.Add(farthestCityLabel);

                // The origin row is an icon followed by the city text, aligned to the left
                // column's start.
                var originLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Start
                };
                Grid.SetRow(originLayout, 1);
                Grid.SetColumn(originLayout, 0);

                var originIcon = new SvgCachedImage
                {
                    HeightRequest = iconSize,
                    WidthRequest = iconSize,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // Uses the same fixed-source pattern as the round-trip icon, with the location
                // point image.
                originIcon.SetBinding(CachedImage.SourceProperty, new Binding(".", converter: imageToSvg, source: ImageConstants.LocationPointIcon));
                originLayout.Children.Add(originIcon);

                var originCityLabel = new Label
                {
                    Style = (Style)FindStaticResource("FromAndToCityLabelStyle"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalTextAlignment = TextAlignment.Center,
                    WidthRequest = 180
                };
                // Text comes from the item already combined with its stop count, so no formatting
                // happens here.
                originCityLabel.SetBinding(Label.TextProperty, "Entity.OriginCityWithStopCount");
                originCityLabel.SetBinding(Element.AutomationIdProperty, "Entity.AID_OriginCity");
                originLayout.Children.Add(originCityLabel);
                detailsGrid.Children.Add(originLayout);

                // Holds both the destination and the farthest-city texts. RoundTrip shows only one
                // of them, and the icon added last sits at the right end after the text.
                var destinationLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.End
                };
                Grid.SetRow(destinationLayout, 1);
                Grid.SetColumn(destinationLayout, 1);

                var destinationCityLabel = new Label
                {
                    Style = (Style)FindStaticResource("FromAndToCityLabelStyle"),
                    HorizontalOptions = LayoutOptions.End,
                    HorizontalTextAlignment = TextAlignment.End,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalTextAlignment = TextAlignment.Center,
                    WidthRequest = 180
                };
                destinationCityLabel.SetBinding(Label.TextProperty, "Entity.DestinationCityWithStopCount");
                // The same inverted RoundTrip binding as the end caption, so the destination city
                // appears under End.
                destinationCityLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Entity.RoundTrip", converter: inverter));
                destinationCityLabel.SetBinding(Element.AutomationIdProperty, "Entity.AID_DestinationCity");
                destinationLayout.Children.Add(destinationCityLabel);

                var farthestCityValueLabel = new Label
                {
                    Style = (Style)FindStaticResource("FromAndToCityLabelStyle"),
                    HorizontalOptions = LayoutOptions.End,
                    HorizontalTextAlignment = TextAlignment.End,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalTextAlignment = TextAlignment.Center,
                    WidthRequest = 180
                };
                farthestCityValueLabel.SetBinding(Label.TextProperty, "Entity.FarthestCityWithStopCount");
                // Bound directly to RoundTrip, matching the Farthest City caption above it.
                farthestCityValueLabel.SetBinding(VisualElement.IsVisibleProperty, "Entity.RoundTrip");
                farthestCityValueLabel.SetBinding(Element.AutomationIdProperty, "Entity.AID_DestinationCity");
                destinationLayout.Children.Add(farthestCityValueLabel);

                var destinationIcon = new SvgCachedImage
                {
                    HeightRequest = iconSize,
                    WidthRequest = iconSize,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                destinationIcon.SetBinding(CachedImage.SourceProperty, new Binding(".", converter: imageToSvg, source: ImageConstants.LocationPointIcon));
                destinationLayout.Children.Add(destinationIcon);
                detailsGrid.Children.Add(destinationLayout);

                var departureDateLabel = new Label
                {
                    Style = (Style)FindStaticResource("LoadIDLabelStyle")
                };
                Grid.SetRow(departureDateLabel, 2);
                Grid.SetColumn(departureDateLabel, 0);
                // The item supplies the date already converted to display text.
                departureDateLabel.SetBinding(Label.TextProperty, "Entity.ConvertedDepartureDate");
                departureDateLabel.SetBinding(Element.AutomationIdProperty, "Entity.AID_DepartureDate");
                detailsGrid.Children.Add(departureDateLabel);

                // Right-aligned in column 1 to pair with the departure date on the left.
                var arrivalDateLabel = new Label
                {
                    Style = (Style)FindStaticResource("LoadIDLabelStyle"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalOptions = LayoutOptions.End,
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(arrivalDateLabel, 2);
                Grid.SetColumn(arrivalDateLabel, 1);
                arrivalDateLabel.SetBinding(Label.TextProperty, "Entity.ConvertedArrivalDate");
                arrivalDateLabel.SetBinding(Element.AutomationIdProperty, "Entity.AID_ArrivalDate");
                detailsGrid.Children.Add(arrivalDateLabel);

                var equipmentLabel = new Label
                {
                    FontFamily = (string)FindStaticResource("regularRoboto"),
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 2, 0, 0),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(equipmentLabel, 3);
                Grid.SetColumn(equipmentLabel, 0);
                // Equipment type sits bottom left, and the stops text sits bottom right in the
                // same row.
                equipmentLabel.SetBinding(Label.TextProperty, "Entity.EquipmentType");
                equipmentLabel.SetBinding(Element.AutomationIdProperty, "Entity.AID_DepartureDate");
                equipmentLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceVariantColor");
                equipmentLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                detailsGrid.Children.Add(equipmentLabel);

                var stopsLabel = new Label
                {
                    Margin = new Thickness(0, 2, 0, 0),
                    FontFamily = (string)FindStaticResource("regularRoboto"),
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(stopsLabel, 3);
                Grid.SetColumn(stopsLabel, 1);
                stopsLabel.SetBinding(Label.TextProperty, "Entity.StopsInfo");
                stopsLabel.SetBinding(Element.AutomationIdProperty, "Entity.AID_DepartureDate");
                stopsLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceVariantColor");
                stopsLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                detailsGrid.Children.Add(stopsLabel);
                content.Children.Add(detailsGrid);

                // A thin divider between the details and the response deadline, inset 10 on each
                // side.
                var separator = new BoxView
                {
                    Margin = new Thickness(10, 5, 10, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                separator.SetDynamicResource(BoxView.ColorProperty, "BackgroundColor");
                // BoxviewHeightRequest comes from the statically imported AppConstants. Path "."
                // with that fixed source sets the height to the constant itself.
                separator.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", source: BoxviewHeightRequest));
                content.Children.Add(separator);

                var responseByLabel = new Label
                {
                    Style = (Style)FindStaticResource("infoTextRegularSecondryStyle"),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The tender's response deadline, already formatted by the item, is shown centered
                // under the divider.
                responseByLabel.SetBinding(Label.TextProperty, "Entity.ConvertedTenderResponseByDate");
                content.Children.Add(responseByLabel);

                card.Content = content;
                // The list's cells must be Cell objects, so the card is wrapped as the view of a
                // ViewCell.
                return new ViewCell { View = card };
            });
        }

        /// <summary>
        /// Looks in the page's own Resources first, then in the application's. For example, a key
        /// defined only in App resources is found on the second check. It returns null when neither
        /// holds the key or either dictionary is null, and callers cast that null to the type they
        /// expect.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            // The null-conditional guards against Application.Current being null, and out value
            // reuses the variable declared in the first check.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        private static string Translate(string key)
        {
            // Creates a TranslateExtension for the key and calls ProvideValue through
            // IMarkupExtension with a null service provider, then casts the result to string.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
