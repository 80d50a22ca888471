/*
 * Builds the code-behind for a carrier's shipment details page, whose rows are generated in code
 * rather than in XAML. The constructor loads the XAML, makes the injected view model the page's
 * binding context, and gives the named bindable layout a template that calls buildItemUI once for
 * each item. Each generated row is bound to its own item and shows a bold description, then a
 * three-column grid of item number, planned quantity and planned weight, then a thin separator. A
 * tap handler on damaged-quantity rows passes focus to the first Entry in the tapped Grid.
 */
using System;
using System.Linq;
using TransApp.ViewModels.CarrierPersona;
using TransApp.Base;
using Xamarin.Forms;
using TransApp.Helper;
using TransApp.Localization;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierShipmentDetailsPage : BaseContentPage
    {
        /// <summary>
        /// The view model is supplied from outside and is not created here, so the page depends on
        /// whoever constructs it.
        /// </summary>
        public CarrierShipmentDetailsPage(CarrierShipmentDetailsViewModel viewModel)
        {
            // This must run first, because it assigns the x:Name fields such as itemsLayout;
            // before it runs they are null.
            InitializeComponent();
            // Set after the XAML is loaded, so the page's own bindings resolve against the view
            // model; the generated rows bind to their items instead.
            BindingContext = viewModel;
            // Uses the DataTemplate constructor that takes a factory, so every item gets a fresh
            // set of views; sharing one set of views between rows would not work because a view
            // can have only one parent.
            BindableLayout.SetItemTemplate(itemsLayout, new DataTemplate(buildItemUI));
        }

        /// <summary>
        /// A damaged-quantity row's entry ignores touches, so a tap on the row focuses it.
        /// </summary>
        private void DamagedQuantity_Tapped(object sender, EventArgs e)
        {
            (sender as Grid)?.Children.OfType<Entry>().FirstOrDefault()?.Focus();
        }

        /// <summary>
        /// Produces one row with no data in it; the bindable layout sets the row's BindingContext
        /// to its item, and the property paths used below then resolve against that item.
        /// </summary>
        private View buildItemUI()
        {
            // Holds the rows in order: the description label, the grid and, added at the end, the
            // separator.
            StackLayout layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                        {

                            new Label {
                                  // The 20-unit left inset matches the grid's left padding and the
                                  // separator's left margin, so the rows line up at the same left
                                  // edge.
                                  Margin = new Thickness(20, 0, 0, 2),
                                  HorizontalOptions = LayoutOptions.Start,
                                  VerticalOptions = LayoutOptions.Center,
                                  HorizontalTextAlignment = TextAlignment.Start,
                                  VerticalTextAlignment = TextAlignment.Center,
                                  AutomationId = "AID_ShipmentDetailPage_ItemDescription",
                                  Style = Resources["BlackNormalLabelStyle"] as Style,
                                  FontFamily = Resources["semiBoldRoboto"] as string,
                                  FontAttributes = FontAttributes.Bold,
                            }.Bind(Label.TextProperty,"ItemDescription")
                             .DynamicResource(Label.FontSizeProperty, "font14"),
                            new Grid
                            {
                                Padding = new Thickness(20,0,0,0),
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                                },
                                Children =
                                {  //Item Number
                                    new StackLayout()
                                    {
                                        // Each column stacks a gray caption above a bold bound
                                        // value. The three star-sized columns split the row width
                                        // into equal thirds.
                                        Children =
                                        {
                                            new Label()
                                    {
                                        // The caption is translated once, when the row is built,
                                        // and is not bound. Because of the "as string" cast, any
                                        // non-string result leaves Text null. The FontSize and
                                        // FontFamily set here are local values, so they override
                                        // the same setters in the style. Font14 is also read only
                                        // once at this point, unlike the DynamicResource calls
                                        // elsewhere, which follow later changes to the resource.
                                        // If that value is not a double, -1 is used.
                                        Text= new TranslateExtension { Text = "Item_Number" }.ProvideValue(null) as string,
                                        AutomationId="AID_ShipmentDetailPage_ItemNumTitle",
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        VerticalOptions = LayoutOptions.Center,
                                        HorizontalTextAlignment = TextAlignment.Start,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        Style = Resources["GrayNormalLabelStyle"] as Style,
                                         FontSize = Resources["font14"] as double? ?? -1,
                                        FontFamily = Resources["regularRoboto"] as string,
                                    },new Label()
                                    {
                                        AutomationId="AID_ShipmentDetailPage_ItemNumValue",
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        VerticalOptions = LayoutOptions.Center,
                                        HorizontalTextAlignment = TextAlignment.Start,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        FontAttributes = FontAttributes.Bold,
                                    }.Bind (Label.TextProperty,"ItemNumber")
                                     .DynamicResource(Label.TextColorProperty, "OnBackgroundColor")
                                     .DynamicResource(Label.FontFamilyProperty, "semiBoldRoboto")
                                     .DynamicResource(Label.FontSizeProperty, "font18"),
                             }
                                        }.Column(0),
                        //Quantity
                        new StackLayout()
                        {
                            Children =
                                        {
                                              new Label()
                                    {
                                        // Same caption pattern as the item number column. Its
                                        // value label below binds to PlannedQuantity, so the
                                        // planned figure is shown, not a delivered one.
                                        Text= new TranslateExtension { Text = "Quantity" }.ProvideValue(null) as string,
                                       AutomationId="AID_ShipmentDetailPage_QTYTitle",
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        VerticalOptions = LayoutOptions.Center,
                                        HorizontalTextAlignment = TextAlignment.Start,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        Style = Resources["GrayNormalLabelStyle"] as Style,
                                        FontSize = Resources["font14"] as double? ?? -1,
                                        FontFamily = Resources["regularRoboto"] as string,
                                    },new Label
                                    {
                                        AutomationId="AID_ShipmentDetailPage_QTYValue",
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        VerticalOptions = LayoutOptions.Center,
                                        HorizontalTextAlignment = TextAlignment.Start,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        FontAttributes = FontAttributes.Bold,
                                    }.Bind (Label.TextProperty,"PlannedQuantity")
                                     .DynamicResource(Label.TextColorProperty, "OnBackgroundColor")
                                     .DynamicResource(Label.FontFamilyProperty, "semiBoldRoboto")
                                     .DynamicResource(Label.FontSizeProperty, "font18")
                                        }
                        }.Column(1),
                        //Weight
                        new StackLayout()
                        {
                            Children =
                                        {
                                              new Label()
                                    {
                                        // Unlike the other two captions, the weight caption is
                                        // bound to the item's WeightTitle rather than translated
                                        // here, so its text can differ from one item to the next.
                                        AutomationId="AID_ShipmentDetailPage_WeightTitle2",
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        VerticalOptions = LayoutOptions.Center,
                                        HorizontalTextAlignment = TextAlignment.Start,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        Style = Resources["GrayNormalLabelStyle"] as Style,
                                        FontSize = Resources["font14"] as double? ?? -1,
                                        FontFamily = Resources["regularRoboto"] as string,
                                    }.Bind (Label.TextProperty,"WeightTitle"),
                                     new Label
                                    {
                                        AutomationId="AID_ShipmentDetailPage_PlannedWeight",
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        VerticalOptions = LayoutOptions.Center,
                                        HorizontalTextAlignment = TextAlignment.Start,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        FontAttributes = FontAttributes.Bold,
                                    }.Bind (Label.TextProperty,"PlannedWeight")
                                     .DynamicResource(Label.TextColorProperty, "OnBackgroundColor")
                                     .DynamicResource(Label.FontFamilyProperty, "semiBoldRoboto")
                                     .DynamicResource(Label.FontSizeProperty, "font18")
                                        }
                        }.Column(2)
                                }
                            }
                        }
            };
            //separator
            BoxView seperator = new BoxView()
            {
                Margin = new Thickness(20, 0, 0, 0),

            }.Bind(BoxView.HeightRequestProperty, source: AppConstants.BoxviewHeightRequest)
             .DynamicResource(BoxView.ColorProperty, "BackgroundColor");
            // The separator is added after the Children initializer has run, so it always comes
            // last, below the grid. It is bound with an explicit source and no path, so its height
            // takes the value of AppConstants.BoxviewHeightRequest itself, not an item property.
            layout.Children.Add(seperator);
            // The caller receives the row without a BindingContext. Until the layout assigns the
            // item, the bound labels stay empty.
            return layout;
        }
    }
}
