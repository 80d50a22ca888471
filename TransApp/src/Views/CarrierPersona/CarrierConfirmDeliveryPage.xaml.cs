/*
 * Builds in code the visual tree for one shipment row of a list template. The tree is a vertical
 * stack holding a header grid (sequence badge, shipment number, attachment icon and count), a
 * reference line, a hidden shipment id with a translated details link, and a separator. Text and
 * visibility bind by property name to the row's binding context, while taps are forwarded to
 * handlers on the object held in root. Resources are looked up through StaticResource, which
 * checks root's dictionary before the application's, and named controls go into a name scope owned
 * by each row.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using TransApp.Helper;
using Plugin.FilePicker;
using TransApp.Models;
using static TransApp.Helper.AppConstants;
using TransApp.Services;
using Plugin.Media;
using BrariNor.Xamarin.PushNotifications;
using TransApp.Base;
using TransApp.Helper.Exceptions;
using TransApp.Views.ViewComponents;
using TransApp.Localization;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;



namespace TransApp.Views.CarrierPersona
{
    public partial class CarrierConfirmDeliveryPage : BaseContentPage
    {
        private sealed partial class ahj
        {
            /// <summary>
            /// Each call creates a complete new tree, so every row gets its own controls, gesture
            /// recognizers and name scope; the returned object is the outer StackLayout.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var container = new StackLayout
                {
                    Padding = new Thickness(10, 0, 0, 0),
                    Margin = new Thickness(0, 10, 0, 0)
                };
                // A fresh scope per row keeps the names registered below from clashing across
                // rows, since each name is registered exactly once per call into this call's own
                // scope.
                var nameScope = new NameScope();
                NameScope.SetNameScope(container, nameScope);

                // Header: sequence badge, shipment number and attachments
                var headerGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
                // Two star columns split the header width equally, so the shipment stack and the
                // attachment stack each get half.
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var shipmentStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                Grid.SetColumn(shipmentStack, 0);

                var sequenceFrame = new Frame
                {
                    HeightRequest = 24,
                    WidthRequest = 24,
                    CornerRadius = 12f,
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                // Dynamic resources are re-read when the resource changes, so the badge colour
                // follows theme switches after the row is built.
                sequenceFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "CircleShipmentNumberBgColor");

                var sequenceLabel = new Label { AutomationId = "AID_StopDetailPage_StopType" };
                sequenceLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceVariantColor");
                sequenceLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                // With no explicit source, "Seq" resolves against the row's binding context, so
                // the badge shows that item's sequence value.
                sequenceLabel.SetBinding(Label.TextProperty, "Seq");
                sequenceLabel.SetDynamicResource(Label.FontFamilyProperty, "boldRoboto");
                sequenceLabel.FontAttributes = FontAttributes.Bold;
                sequenceLabel.HorizontalOptions = LayoutOptions.Center;
                sequenceLabel.VerticalOptions = LayoutOptions.Center;
                sequenceFrame.Content = sequenceLabel;
                shipmentStack.Children.Add(sequenceFrame);

                var shipmentNumberLabel = new Label();
                shipmentNumberLabel.SetBinding(Label.TextProperty, "ShipmentNumber");
                shipmentNumberLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
                shipmentNumberLabel.FontAttributes = FontAttributes.Bold;
                shipmentNumberLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                shipmentNumberLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
                shipmentNumberLabel.HorizontalOptions = LayoutOptions.Center;
                shipmentNumberLabel.VerticalOptions = LayoutOptions.Center;
                shipmentStack.Children.Add(shipmentNumberLabel);
                headerGrid.Children.Add(shipmentStack);

                var attachmentStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.End,
                    Spacing = 0,
                    Padding = new Thickness(0, 0, 10, 0)
                };
                Grid.SetColumn(attachmentStack, 1);

                var shipmentAttachIcon = new SvgCachedImage
                {
                    StyleId = "ShipmentAttachIcon",
                    AutomationId = "AID_ShipmentAttach_Icon"
                };
                ((INameScope)nameScope).RegisterName("ShipmentAttachIcon", shipmentAttachIcon);
                // Path "." with an explicit source binds to the constant itself, passed through
                // the "imagetosvg" converter, so every row shows the same icon whatever its data.
                // A missing key makes StaticResource throw, and a resource that is not a converter
                // fails this cast.
                shipmentAttachIcon.SetBinding(CachedImage.SourceProperty,
                    new Binding(".", converter: (IValueConverter)StaticResource("imagetosvg"), source: ImageConstants.AttachFileIcon));
                shipmentAttachIcon.VerticalOptions = LayoutOptions.Center;
                shipmentAttachIcon.Aspect = Aspect.AspectFit;
                shipmentAttachIcon.WidthRequest = 24;
                shipmentAttachIcon.HeightRequest = 24;
                var attachTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // A handler is attached per row; the tapped icon, whose binding context is that
                // row's item, arrives as the sender.
                attachTap.Tapped += root.ShipmentAttachmentIcon_Tapped;
                shipmentAttachIcon.GestureRecognizers.Add(attachTap);
                attachmentStack.Children.Add(shipmentAttachIcon);

                var attachmentCountLabel = new Label();
                attachmentCountLabel.SetBinding(Label.TextProperty, "NumOfAttachments");
                attachmentCountLabel.AutomationId = "AID_ShipmentAttachments_value";
                // Unlike the dynamic resources above, this value is read once at build time and
                // does not follow later resource changes; the unboxing cast requires the resource
                // to be stored as a double.
                attachmentCountLabel.FontSize = (double)StaticResource("font14");
                attachmentCountLabel.FontFamily = (string)StaticResource("semiBoldRoboto");
                attachmentCountLabel.FontAttributes = FontAttributes.Bold;
                // Text colour stays dynamic, so only the font settings of this label are fixed at
                // build time.
                attachmentCountLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
                attachmentCountLabel.VerticalOptions = LayoutOptions.Center;
                attachmentCountLabel.VerticalTextAlignment = TextAlignment.Center;
                attachmentStack.Children.Add(attachmentCountLabel);
                headerGrid.Children.Add(attachmentStack);
                container.Children.Add(headerGrid);

                // Reference number
                var referenceStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    IsVisible = true,
                    Padding = new Thickness(0, 0, 0, 5)
                };
                var referenceLabel = new Label();
                referenceLabel.SetBinding(Label.TextProperty, "ReferenceCodeValue");
                // Visibility is driven by ReferenceNumberValue through the "valueToIsVisible"
                // converter, while the text itself comes from ReferenceCodeValue.
                referenceLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("ReferenceNumberValue", converter: (IValueConverter)StaticResource("valueToIsVisible")));
                referenceLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
                referenceLabel.AutomationId = "AID_ShipRefNum_Label";
                referenceLabel.FontSize = (double)StaticResource("font14");
                referenceLabel.FontFamily = (string)StaticResource("regularRoboto");
                referenceLabel.HorizontalTextAlignment = TextAlignment.Start;
                referenceLabel.VerticalOptions = LayoutOptions.Center;
                referenceLabel.VerticalTextAlignment = TextAlignment.Center;
                referenceStack.Children.Add(referenceLabel);
                container.Children.Add(referenceStack);

                // Details link
                var detailsStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Registering the label under its StyleId lets it be found by name within this
                // row's scope.
                var shipmentIdLabel = new Label { StyleId = "lbl_ShipmentId" };
                ((INameScope)nameScope).RegisterName("lbl_ShipmentId", shipmentIdLabel);
                shipmentIdLabel.SetBinding(Label.TextProperty, "ShipmentId");
                // The label carries the row's ShipmentId in the tree without displaying it.
                shipmentIdLabel.IsVisible = false;
                detailsStack.Children.Add(shipmentIdLabel);

                var viewDetailsLabel = new Label
                {
                    Text = (string)new TranslateExtension { Text = "View_Details" }.ProvideValue(null),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                viewDetailsLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
                viewDetailsLabel.FontSize = (double)StaticResource("font14");
                viewDetailsLabel.SetDynamicResource(Label.FontFamilyProperty, "boldRoboto");
                viewDetailsLabel.FontAttributes = FontAttributes.Bold;
                // The 10-unit right margin matches the 10-unit right padding of the attachment
                // stack, so the link lines up with the attachment count above it.
                viewDetailsLabel.Margin = new Thickness(0, 0, 10, 0);
                var detailsTap = new TapGestureRecognizer();
                detailsTap.Tapped += root.ViewDetails_Tapped;
                detailsTap.NumberOfTapsRequired = 1;
                viewDetailsLabel.GestureRecognizers.Add(detailsTap);
                detailsStack.Children.Add(viewDetailsLabel);
                container.Children.Add(detailsStack);

                // Separator
                var separator = new BoxView();
                // Path "." with AppConstants.BoxviewHeightRequest as source gives every separator
                // the same height, taken from that constant.
                separator.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", source: AppConstants.BoxviewHeightRequest));
                separator.TranslationX = -5;
                separator.Margin = new Thickness(0, 10, 0, 0);
                separator.SetDynamicResource(BoxView.ColorProperty, "BackgroundColor");
                separator.HorizontalOptions = LayoutOptions.FillAndExpand;
                container.Children.Add(separator);

                return container;
            }

            /// <summary>
            /// Looks a key up in root's own resources first and falls back to the application
            /// dictionary, whose indexer throws KeyNotFoundException when the key exists in neither
            /// place.
            /// </summary>
            private object StaticResource(string key)
            {
                // The null check covers a root with no resource dictionary, in which case the
                // lookup goes straight to the application resources.
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                    return value;
                return Application.Current.Resources[key];
            }
        }
    }
}
