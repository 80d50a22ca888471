/*
 * Builds the shipment list's row template in code and passes taps on each row to the view model.
 * The constructor makes the view model the binding context and installs the template. Each cell
 * then builds its own view tree, whose labels bind to properties of that row's shipment. Some
 * resources are looked up once through GetStaticResource, while others are set as dynamic
 * resources that follow later changes. The two tap handlers get the shipment back from the tapped
 * element's binding context.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.ViewModels.EmployeePersona;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeConfirmDeliveryPage : BaseContentPage
    {
        /// <summary>
        /// Passed in through the constructor and also used as the page's binding context; both tap
        /// handlers call into it.
        /// </summary>
        private readonly EmployeeConfirmDeliveryViewModel _viewModel;

        public EmployeeConfirmDeliveryPage(EmployeeConfirmDeliveryViewModel employeeConfirmDeliveryViewModel)
        {
            // This must run first, because it creates shipmentsList from the XAML before the item
            // template is assigned below.
            InitializeComponent();
            BindingContext = _viewModel = employeeConfirmDeliveryViewModel;
            shipmentsList.ItemTemplate = CreateShipmentHeaderTemplate();
        }

        /// <summary>
        /// Public because the template's gesture recognizer attaches it directly. The row's
        /// shipment is the binding context of the tapped icon.
        /// </summary>
        public async void ShipmentAttachmentIcon_Tapped(object sender, System.EventArgs e)
        {
            // The cell's binding context is inherited by its child views, so the tapped icon
            // carries the row's shipment. If the sender is not a BindableObject or its context is
            // not a Shipment, the tap does nothing.
            if ((sender as BindableObject)?.BindingContext is Model.Shipment shipment)
            {
                await _viewModel.ShipmentAttachIconTapped(shipment, _viewModel);
            }
        }

        public void ViewDetails_Tapped(object sender, System.EventArgs e)
        {
            if ((sender as BindableObject)?.BindingContext is Model.Shipment shipment)
            {
                // ShipmentId is set before the command runs, so the command and anything bound to
                // ShipmentId already see the tapped row. If the command is null, the tap only
                // updates ShipmentId.
                _viewModel.ShipmentId = shipment.ShipmentId;
                _viewModel.ViewDetailsTappedCommand?.Execute(shipment);
            }
        }

        /// <summary>
        /// This looks in the page's own dictionary first and then in the application's, so a page
        /// entry overrides an app-wide one with the same key. It returns null when neither has the
        /// key, so callers use "as" or "is" and keep the control's default. The value is read once,
        /// so later changes to the dictionary do not reach views built with it.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Each use of the template calls CreateShipmentHeaderView to build a fresh view tree in a cell.
        /// </summary>
        private DataTemplate CreateShipmentHeaderTemplate()
        {
            // The factory runs each time the list needs a new cell, so no two cells share views or
            // gesture recognizers.
            return new DataTemplate(() => new ViewCell { View = CreateShipmentHeaderView() });
        }

        private View CreateShipmentHeaderView()
        {
            var seqLabel = new Label
            {
                AutomationId = "AID_StopDetailPage_StopType",
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Dynamic resources stay linked to the key, so a later change to the dictionary, such
            // as a theme switch, updates cells that already exist.
            seqLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            seqLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
            seqLabel.SetBinding(Label.TextProperty, "Seq");
            seqLabel.SetDynamicResource(Label.FontFamilyProperty, "boldRoboto");

            // A 24 by 24 frame with a corner radius of 12, which is half its side, is drawn as a
            // circle around the sequence number.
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
            shipmentNumberLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            shipmentNumberLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
            shipmentNumberLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");

            var shipmentNumberStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Children = { seqFrame, shipmentNumberLabel }
            };
            // The grid below has two star columns, so this stack and the attachment stack each get
            // half of the row width.
            Grid.SetColumn(shipmentNumberStack, 0);

            var shipmentAttachIcon = new SvgCachedImage
            {
                AutomationId = "AID_ShipmentAttach_Icon",
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                WidthRequest = 24,
                HeightRequest = 24
            };
            // The "." path with an explicit source binds to the source itself, so every row shows
            // the same icon, run through the imagetosvg converter. If that key is missing, the
            // "as" cast gives a null converter and the raw value is used.
            shipmentAttachIcon.SetBinding(CachedImage.SourceProperty,
                new Binding(".", converter: GetStaticResource("imagetosvg") as IValueConverter, source: ImageConstants.AttachFileIcon));
            var attachTapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            attachTapGesture.Tapped += ShipmentAttachmentIcon_Tapped;
            shipmentAttachIcon.GestureRecognizers.Add(attachTapGesture);

            var attachmentsLabel = new Label
            {
                AutomationId = "AID_ShipmentAttachments_value",
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            attachmentsLabel.SetBinding(Label.TextProperty, "NumOfAttachments");
            // The size is read once here. If font14 is missing or is not a double, the label keeps
            // its default size, unlike shipmentNumberLabel, which tracks the key dynamically.
            if (GetStaticResource("font14") is double attachmentsFontSize)
            {
                attachmentsLabel.FontSize = attachmentsFontSize;
            }
            attachmentsLabel.FontFamily = GetStaticResource("semiBoldRoboto") as string;
            attachmentsLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");

            var attachmentStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 0,
                Padding = new Thickness(0, 0, 10, 0),
                Children = { shipmentAttachIcon, attachmentsLabel }
            };
            Grid.SetColumn(attachmentStack, 1);

            var headerGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            headerGrid.Children.Add(shipmentNumberStack);
            headerGrid.Children.Add(attachmentStack);

            var referenceLabel = new Label
            {
                AutomationId = "AID_ShipRefNum_Label",
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            referenceLabel.SetBinding(Label.TextProperty, "ReferenceCodeValue");
            referenceLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            // The label shows ReferenceCodeValue, but its visibility depends on
            // ReferenceNumberValue, passed through the valueToIsVisible converter.
            referenceLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("ReferenceNumberValue", converter: GetStaticResource("valueToIsVisible") as IValueConverter));
            if (GetStaticResource("font14") is double referenceFontSize)
            {
                referenceLabel.FontSize = referenceFontSize;
            }
            referenceLabel.FontFamily = GetStaticResource("regularRoboto") as string;

            var referenceStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                IsVisible = true,
                Padding = new Thickness(0, 0, 0, 5),
                Children = { referenceLabel }
            };

            // This label is never shown. It only holds the row's ShipmentId in the view tree.
            var shipmentIdLabel = new Label
            {
                StyleId = "lbl_ShipmentId",
                IsVisible = false
            };
            shipmentIdLabel.SetBinding(Label.TextProperty, "ShipmentId");

            var viewDetailsLabel = new Label
            {
                Text = new TranslateExtension { Text = "View_Details" }.ProvideValue(null) as string,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 0, 10, 0)
            };
            // PrimaryColor is copied here as a fixed value, so a later change to it does not
            // recolour this label. The attachments label uses the same key dynamically.
            if (GetStaticResource("PrimaryColor") is Color viewDetailsColor)
            {
                viewDetailsLabel.TextColor = viewDetailsColor;
            }
            if (GetStaticResource("font14") is double viewDetailsFontSize)
            {
                viewDetailsLabel.FontSize = viewDetailsFontSize;
            }
            viewDetailsLabel.SetDynamicResource(Label.FontFamilyProperty, "boldRoboto");
            var viewDetailsTapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            viewDetailsTapGesture.Tapped += ViewDetails_Tapped;
            viewDetailsLabel.GestureRecognizers.Add(viewDetailsTapGesture);

            var detailsStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { shipmentIdLabel, viewDetailsLabel }
            };

            var separator = new BoxView
            {
                TranslationX = -5,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The "." path binds to the constant itself, so every row's separator gets the same
            // height.
            separator.SetBinding(VisualElement.HeightRequestProperty,
                new Binding(".", source: AppConstants.BoxviewHeightRequest));
            separator.SetDynamicResource(BoxView.ColorProperty, "BackgroundColor");

            // The children are stacked top to bottom: header row, reference, details link, then
            // separator. The left padding and the vertical margins space each row.
            return new StackLayout
            {
                Padding = new Thickness(10, 0, 0, 0),
                Margin = new Thickness(0, 10, 0, 10),
                Children = { headerGrid, referenceStack, detailsStack, separator }
            };
        }
    }
}
