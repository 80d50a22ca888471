/*
 * Builds, in code, the visual tree for one shipment row: two hidden labels holding the shipment id
 * and number, then a tappable header with a circular sequence badge, the shipment number, the
 * reference code and a trailing arrow icon. LoadDataTemplate creates each control, binds it to the
 * row's data item and registers named elements in a new name scope on the root layout. Resource
 * and name lookups go through FindResource and FindByName, which walk parentValues in order. The
 * tap command comes from the BindingContext of whatever is found under the name "this", while the
 * command parameter is the row's own ShipmentId.
 */
using FFImageLoading.Svg.Forms;
using TransApp.Base;
using TransApp.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TransApp.Views.Pages
{
    public partial class ShipmentsPage : BaseContentPage
    {
        private sealed partial class afn
        {
            /// <summary>
            /// Returns the root StackLayout. Each call builds a new tree with its own name scope,
            /// so many rows can register the same names without clashing.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var rootLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0.0
                };
                // Names registered below resolve only within this row, because the scope is
                // attached to the row's root layout.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(rootLayout, nameScope);

                var shipmentIdLabel = new Label
                {
                    IsVisible = false,
                    StyleId = "lbl_ShipmentId"
                };
                nameScope.RegisterName("lbl_ShipmentId", shipmentIdLabel);
                // Paths given as plain strings bind to the row's BindingContext, so these hidden
                // labels always mirror the item's ShipmentId and ShipmentNumber.
                shipmentIdLabel.SetBinding(Label.TextProperty, "ShipmentId");
                rootLayout.Children.Add(shipmentIdLabel);

                var shipmentNumberLabel = new Label
                {
                    IsVisible = false,
                    StyleId = "lbl_ShimmentNumber"
                };
                nameScope.RegisterName("lbl_ShimmentNumber", shipmentNumberLabel);
                shipmentNumberLabel.SetBinding(Label.TextProperty, "ShipmentNumber");
                rootLayout.Children.Add(shipmentNumberLabel);

                var headerView = new StackLayout
                {
                    Padding = new Thickness(0.0, 5.0, 0.0, 5.0),
                    VerticalOptions = LayoutOptions.Start,
                    StyleId = "Header_View"
                };
                nameScope.RegisterName("Header_View", headerView);
                headerView.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");

                var tapGesture = new TapGestureRecognizer();
                // FindByName runs once, while the template is built. The command is then read from
                // that element's BindingContext.ShipmentItemClicked, not from the row item.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShipmentItemClicked", source: FindByName("this")));
                // This binding has no explicit source, so the parameter is the ShipmentId of the
                // row that was tapped.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ShipmentId");
                headerView.GestureRecognizers.Add(tapGesture);

                var rowLayout = new StackLayout
                {
                    Padding = new Thickness(10.0, 5.0, 10.0, 5.0),
                    Orientation = StackOrientation.Horizontal
                };

                var contentLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Orientation = StackOrientation.Horizontal
                };

                // FindResource is read once, so this colour and the font size below stay fixed
                // after creation. Properties set with SetDynamicResource follow later changes to
                // the resource. A CornerRadius of half the 30 by 30 size makes the frame a circle.
                var sequenceFrame = new Frame
                {
                    Padding = new Thickness(0.0),
                    BackgroundColor = (Color)FindResource("CircleShipmentNumberBgColor"),
                    CornerRadius = 15f,
                    HeightRequest = 30.0,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 30.0
                };

                var sequenceLabel = new Label
                {
                    AutomationId = "AID_StopDetailPage_StopType",
                    FontSize = (double)FindResource("font14"),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                sequenceLabel.SetDynamicResource(Label.FontFamilyProperty, "boldRoboto");
                sequenceLabel.SetBinding(Label.TextProperty, "Seq");
                sequenceLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
                sequenceFrame.Content = sequenceLabel;
                contentLayout.Children.Add(sequenceFrame);

                var textLayout = new StackLayout
                {
                    Spacing = 3.0
                };

                var numberLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                numberLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
                numberLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                numberLabel.SetBinding(Label.TextProperty, "ShipmentNumber");
                // Both the text and its visibility come from ShipmentNumber. The visibility value
                // is passed through the stringLengthToBool converter.
                numberLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShipmentNumber", converter: (IValueConverter)FindResource("stringLengthToBool")));
                numberLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
                textLayout.Children.Add(numberLabel);

                var referenceLabel = new Label
                {
                    AutomationId = "AID_StopRefNum_Label",
                    FontFamily = (string)FindResource("regularRoboto"),
                    FontSize = (double)FindResource("font14"),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                referenceLabel.SetBinding(Label.TextProperty, "ReferenceCodeValue");
                // The reference code uses the same visibility pattern. Its font family and size
                // are fixed at build time, while the number label above tracks them dynamically.
                referenceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReferenceCodeValue", converter: (IValueConverter)FindResource("stringLengthToBool")));
                referenceLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
                textLayout.Children.Add(referenceLabel);

                contentLayout.Children.Add(textLayout);
                rowLayout.Children.Add(contentLayout);

                var iconLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.End,
                    Orientation = StackOrientation.Horizontal
                };

                var listItemIcon = new SvgCachedImage
                {
                    Aspect = Aspect.AspectFit,
                    AutomationId = "AID_NextPage",
                    HeightRequest = 20.0,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 20.0,
                    StyleId = "listItemIcon"
                };
                nameScope.RegisterName("listItemIcon", listItemIcon);
                // The path "." with an explicit source binds to the NextIcon_Blue constant itself,
                // passed through the imagetosvg converter. Every row therefore shows the same
                // icon, independent of its data.
                listItemIcon.SetBinding(SvgCachedImage.SourceProperty, new Binding(".", converter: (IValueConverter)FindResource("imagetosvg"), source: ImageConstants.NextIcon_Blue));
                iconLayout.Children.Add(listItemIcon);

                rowLayout.Children.Add(iconLayout);
                headerView.Children.Add(rowLayout);
                rootLayout.Children.Add(headerView);
                return rootLayout;
            }

            /// <summary>
            /// Returns the first non-null match in parentValues order. It skips entries that are
            /// not BindableObjects or that have no name scope, and returns null when nothing
            /// matches.
            /// </summary>
            private object FindByName(string name)
            {
                foreach (object parent in parentValues)
                {
                    if (parent is BindableObject bindable)
                    {
                        INameScope scope = NameScope.GetNameScope(bindable);
                        object found = scope?.FindByName(name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }

                return null;
            }

            /// <summary>
            /// Checks only each VisualElement's own Resources, in parentValues order, so the first
            /// element holding the key wins.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (object parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                    {
                        return value;
                    }
                }

                // The application dictionary is the fallback. Its indexer throws
                // KeyNotFoundException for an absent key, so a missing resource fails the whole
                // template build instead of returning null.
                return Application.Current.Resources[key];
            }
        }
    }
}
