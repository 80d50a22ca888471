/*
 * Builds the visual tree for one shipment row in code and returns its root StackLayout. A vertical
 * root holds two hidden labels that carry the item's ShipmentId and ShipmentNumber, then a
 * tappable header. The header shows a round sequence badge, the shipment number, an optional
 * reference line and a trailing arrow icon. Theme colours and fonts come either from live dynamic
 * resources or from values that FindResource reads once, by searching parentValues and then the
 * application dictionary. Named elements are registered in a fresh name scope on the root, so each
 * built row keeps its own set of names.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using TransApp.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TransApp.Views.EmployeePersona
{
    public partial class EmployeeShipmentsPage
    {
        private sealed partial class agy
        {
            /// <summary>
            /// Each call creates a new, unshared tree, so every item shown with this template gets
            /// its own controls bound to that item's BindingContext.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var root = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0d
                };

                // This label and the next are never shown; they exist only to hold bound values
                // under the names registered at the end of the method.
                var shipmentIdLabel = new Label();
                shipmentIdLabel.SetBinding(Label.TextProperty, "ShipmentId");
                shipmentIdLabel.IsVisible = false;
                root.Children.Add(shipmentIdLabel);

                var shipmentNumberHiddenLabel = new Label();
                shipmentNumberHiddenLabel.SetBinding(Label.TextProperty, "ShipmentNumber");
                shipmentNumberHiddenLabel.IsVisible = false;
                root.Children.Add(shipmentNumberHiddenLabel);

                var headerView = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Start
                };
                // As a dynamic resource, the background follows later changes to "SurfaceColor"
                // instead of keeping the value it had when the row was built.
                headerView.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");
                headerView.Padding = new Thickness(0d, 5d, 0d, 5d);

                var tapGesture = new TapGestureRecognizer();
                // The command comes from the binding context of the element found under the name
                // "this", not from the item. The parameter on the next line is the item's
                // ShipmentId, so one shared command learns which shipment was tapped.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.ShipmentItemClicked", source: FindReference("this")));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ShipmentId");
                headerView.GestureRecognizers.Add(tapGesture);

                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(10d, 5d, 10d, 5d)
                };

                var contentLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };

                // A 30 by 30 frame with CornerRadius 15, half its side, draws as a circle around
                // the sequence number.
                var sequenceFrame = new Frame
                {
                    HeightRequest = 30d,
                    WidthRequest = 30d,
                    CornerRadius = 15f,
                    Padding = new Thickness(0d),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                // Read once through FindResource, so later changes to this resource do not reach
                // rows already built; the cast throws if the resource is not a Color.
                sequenceFrame.BackgroundColor = (Color)FindResource("CircleShipmentNumberBgColor");

                var sequenceLabel = new Label
                {
                    AutomationId = "AID_StopDetailPage_StopType"
                };
                sequenceLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
                // Here "font14" is a fixed value cast to double, while the shipment number below
                // binds the same key as a dynamic resource.
                sequenceLabel.FontSize = (double)FindResource("font14");
                sequenceLabel.SetBinding(Label.TextProperty, "Seq");
                sequenceLabel.SetDynamicResource(Label.FontFamilyProperty, "boldRoboto");
                sequenceLabel.HorizontalOptions = LayoutOptions.Center;
                sequenceLabel.VerticalOptions = LayoutOptions.Center;
                sequenceFrame.Content = sequenceLabel;
                contentLayout.Children.Add(sequenceFrame);

                var textLayout = new StackLayout
                {
                    Spacing = 3d,
                    VerticalOptions = LayoutOptions.Center
                };

                var shipmentNumberLabel = new Label();
                shipmentNumberLabel.SetBinding(Label.TextProperty, "ShipmentNumber");
                shipmentNumberLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
                shipmentNumberLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                shipmentNumberLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
                shipmentNumberLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                shipmentNumberLabel.HorizontalTextAlignment = TextAlignment.Start;
                shipmentNumberLabel.VerticalTextAlignment = TextAlignment.Center;
                shipmentNumberLabel.VerticalOptions = LayoutOptions.Center;
                textLayout.Children.Add(shipmentNumberLabel);

                var referenceLabel = new Label();
                referenceLabel.SetBinding(Label.TextProperty, "ReferenceCodeValue");
                // Visibility is driven by ReferenceNumberValue through the "valueToIsVisible"
                // converter, while the text is bound to ReferenceCodeValue.
                referenceLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("ReferenceNumberValue", converter: (IValueConverter)FindResource("valueToIsVisible")));
                referenceLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
                referenceLabel.AutomationId = "AID_StopRefNum_Label";
                referenceLabel.FontSize = (double)FindResource("font14");
                referenceLabel.FontFamily = (string)FindResource("regularRoboto");
                referenceLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                referenceLabel.HorizontalTextAlignment = TextAlignment.Start;
                referenceLabel.VerticalTextAlignment = TextAlignment.Center;
                referenceLabel.VerticalOptions = LayoutOptions.Center;
                textLayout.Children.Add(referenceLabel);

                contentLayout.Children.Add(textLayout);
                rowLayout.Children.Add(contentLayout);

                var iconLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.End
                };

                var listItemIcon = new SvgCachedImage();
                // The path "." with an explicit source makes the converter receive the
                // ImageConstants.NextIcon_Blue constant itself, not the row's item, so every row
                // shows the same icon.
                listItemIcon.SetBinding(CachedImage.SourceProperty,
                    new Binding(".", converter: (IValueConverter)FindResource("imagetosvg"), source: ImageConstants.NextIcon_Blue));
                listItemIcon.HorizontalOptions = LayoutOptions.End;
                listItemIcon.VerticalOptions = LayoutOptions.CenterAndExpand;
                listItemIcon.AutomationId = "AID_NextPage";
                listItemIcon.SetValue(CachedImage.AspectProperty, Aspect.AspectFit);
                listItemIcon.HeightRequest = 20d;
                listItemIcon.WidthRequest = 20d;
                iconLayout.Children.Add(listItemIcon);

                rowLayout.Children.Add(iconLayout);
                headerView.Children.Add(rowLayout);
                root.Children.Add(headerView);

                // The scope is attached to this row's root, so the same names in other rows do not
                // collide.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(root, nameScope);
                RegisterName(nameScope, "lbl_ShipmentId", shipmentIdLabel);
                RegisterName(nameScope, "lbl_ShimmentNumber", shipmentNumberHiddenLabel);
                RegisterName(nameScope, "Header_View", headerView);
                RegisterName(nameScope, "listItemIcon", listItemIcon);

                return root;
            }

            /// <summary>
            /// Registers the element under the name and copies the name into StyleId only when
            /// StyleId is null, so an existing StyleId is kept.
            /// </summary>
            private static void RegisterName(INameScope nameScope, string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                {
                    element.StyleId = name;
                }
            }

            /// <summary>
            /// Walks parentValues in order and returns the value from the first VisualElement whose
            /// Resources contain the key. Only when none match does it fall back to the
            /// application-wide dictionary.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element
                        && element.Resources != null
                        && element.Resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                }
                // The result is returned as object; callers cast it, so a resource of the wrong
                // type fails at the cast.
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// Searches the name scope of each BindableObject in parentValues, in order, and
            /// returns the first match. Elements without a scope are skipped.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is BindableObject bindable
                        && NameScope.GetNameScope(bindable) is INameScope scope)
                    {
                        var found = scope.FindByName(name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
                // Reached when no scope in parentValues holds the name.
                return null;
            }
        }
    }
}
