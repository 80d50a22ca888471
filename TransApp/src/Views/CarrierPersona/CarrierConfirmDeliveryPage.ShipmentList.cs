/*
 * Builds the row template for the page's shipment list in code and sends taps on each row back to
 * the view model. The constructor installs a DataTemplate whose factory calls
 * LoadShipmentDataTemplate for each cell it creates, so every row gets its own controls, bound to
 * that row's Model.Shipment. Two tap recognizers, one on the attachment icon and one on the "view
 * details" label, read that shipment from the tapped control's binding context and pass it to the
 * view model. Style values are looked up in the page's resources first, then in the application's.
 */
using System;
using TransApp.Helper;
using TransApp.ViewModels.CarrierPersona;
using TransApp.Base;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Rg.Plugins.Popup.Services;
using TransApp.Views.ViewComponents;
using TransApp.Localization;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;

namespace TransApp.Views.CarrierPersona
{
[Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
public partial class CarrierConfirmDeliveryPage : BaseContentPage
{
/// <summary>
/// Kept as a field as well as the BindingContext, so the tap handlers can call the view model
/// directly.
/// </summary>
private readonly CarrierConfirmDeliveryViewModel _viewModel;

public CarrierConfirmDeliveryPage(CarrierConfirmDeliveryViewModel viewModel)
{
    InitializeComponent();
    BindingContext = _viewModel = viewModel;
    // Must run after InitializeComponent, which creates shipmentsList. The factory runs once for
    // each cell the template creates, so no controls are shared between rows.
    shipmentsList.ItemTemplate = new DataTemplate(() => new ViewCell { View = (View)LoadShipmentDataTemplate() });
}

/// <summary>
/// The row's shipment is the binding context of the tapped icon.
/// </summary>
private async void ShipmentAttachmentIcon_Tapped(object sender, EventArgs e)
{
    // Taps whose sender has no Shipment binding context are ignored.
    if ((sender as BindableObject)?.BindingContext is Model.Shipment shipment)
    {
        await _viewModel.OnShipmentAttachIconTapped(shipment);
    }
}

private void ViewDetails_Tapped(object sender, EventArgs e)
{
    if ((sender as BindableObject)?.BindingContext is Model.Shipment shipment)
    {
        // The id is stored on the view model before the command runs, so the command can read it
        // as well as its parameter. If no command is set, the id is still updated.
        _viewModel.ShipmentId = shipment.ShipmentId;
        _viewModel.ViewDetailsTappedCommand?.Execute(shipment);
    }
}

/// <summary>
/// Page resources take precedence. The Application indexer throws KeyNotFoundException when the key
/// is in neither dictionary.
/// </summary>
private object FindTemplateResource(string key)
{
    if (Resources != null && Resources.TryGetValue(key, out var value))
    {
        return value;
    }
    return Application.Current.Resources[key];
}

/// <summary>
/// Returns a StackLayout stacking four parts: a header grid, the reference row, the details row and
/// a separator.
/// </summary>
private object LoadShipmentDataTemplate()
{
    var shipmentLayout = new StackLayout
    {
        Padding = new Thickness(10, 0, 0, 0),
        Margin = new Thickness(0, 10, 0, 10)
    };
    // Each row gets its own name scope. Registering the same name twice in one scope throws, so a
    // shared scope would fail on the second row.
    var nameScope = new NameScope();
    NameScope.SetNameScope(shipmentLayout, nameScope);

    var headerGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
    // Two equal star columns split the width in half: the number on the left, attachments on the
    // right.
    headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
    headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

    var shipmentNumberLayout = new StackLayout
    {
        Orientation = StackOrientation.Horizontal,
        HorizontalOptions = LayoutOptions.StartAndExpand
    };
    Grid.SetColumn(shipmentNumberLayout, 0);

    // A CornerRadius of 12, half of the 24 by 24 size, draws the frame as a circle.
    var sequenceFrame = new Frame
    {
        HeightRequest = 24,
        WidthRequest = 24,
        CornerRadius = 12,
        Padding = new Thickness(0),
        VerticalOptions = LayoutOptions.Center,
        HorizontalOptions = LayoutOptions.Center
    };
    // Dynamic resources follow later changes to the resource, such as a theme switch. Values read
    // through FindTemplateResource are fixed when the row is built.
    sequenceFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "CircleShipmentNumberBgColor");

    var sequenceLabel = new Label
    {
        AutomationId = "AID_StopDetailPage_StopType",
        FontAttributes = FontAttributes.Bold,
        HorizontalOptions = LayoutOptions.Center,
        VerticalOptions = LayoutOptions.Center
    };
    sequenceLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceVariantColor");
    sequenceLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
    // Binding paths such as "Seq" resolve against the row's shipment, not the page's view model.
    sequenceLabel.SetBinding(Label.TextProperty, new Binding("Seq"));
    sequenceLabel.SetDynamicResource(Label.FontFamilyProperty, "boldRoboto");
    sequenceFrame.Content = sequenceLabel;
    shipmentNumberLayout.Children.Add(sequenceFrame);

    var shipmentNumberLabel = new Label
    {
        FontAttributes = FontAttributes.Bold,
        HorizontalOptions = LayoutOptions.Center,
        VerticalOptions = LayoutOptions.Center
    };
    shipmentNumberLabel.SetBinding(Label.TextProperty, new Binding("ShipmentNumber"));
    shipmentNumberLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
    shipmentNumberLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
    shipmentNumberLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
    shipmentNumberLayout.Children.Add(shipmentNumberLabel);
    headerGrid.Children.Add(shipmentNumberLayout);

    var attachmentLayout = new StackLayout
    {
        Orientation = StackOrientation.Horizontal,
        HorizontalOptions = LayoutOptions.End,
        Spacing = 0,
        Padding = new Thickness(0, 0, 10, 0)
    };
    Grid.SetColumn(attachmentLayout, 1);

    var attachIcon = new SvgCachedImage
    {
        AutomationId = "AID_ShipmentAttach_Icon",
        VerticalOptions = LayoutOptions.Center,
        Aspect = Aspect.AspectFit,
        WidthRequest = 24,
        HeightRequest = 24
    };
    ((INameScope)nameScope).RegisterName("ShipmentAttachIcon", attachIcon);
    attachIcon.StyleId = "ShipmentAttachIcon";
    // A binding with a Source and no path delivers the AttachFileIcon constant itself, passed
    // through the "imagetosvg" converter. The cast throws if that resource is not an
    // IValueConverter.
    attachIcon.SetBinding(CachedImage.SourceProperty, new Binding
    {
        Source = ImageConstants.AttachFileIcon,
        Converter = (IValueConverter)FindTemplateResource("imagetosvg")
    });
    var attachTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
    // The handler is a page instance method, so each row's recognizer keeps a reference to the
    // page.
    attachTap.Tapped += ShipmentAttachmentIcon_Tapped;
    attachIcon.GestureRecognizers.Add(attachTap);
    attachmentLayout.Children.Add(attachIcon);

    // The casts unbox the resources once, so "font14" must hold a double and the font family a
    // string, or row creation throws InvalidCastException.
    var attachmentCountLabel = new Label
    {
        AutomationId = "AID_ShipmentAttachments_value",
        FontSize = (double)FindTemplateResource("font14"),
        FontFamily = (string)FindTemplateResource("semiBoldRoboto"),
        FontAttributes = FontAttributes.Bold,
        VerticalOptions = LayoutOptions.Center,
        VerticalTextAlignment = TextAlignment.Center
    };
    attachmentCountLabel.SetBinding(Label.TextProperty, new Binding("NumOfAttachments"));
    attachmentCountLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
    attachmentLayout.Children.Add(attachmentCountLabel);
    headerGrid.Children.Add(attachmentLayout);
    shipmentLayout.Children.Add(headerGrid);

    var referenceLayout = new StackLayout
    {
        Orientation = StackOrientation.Horizontal,
        HorizontalOptions = LayoutOptions.StartAndExpand,
        IsVisible = true,
        Padding = new Thickness(0, 0, 0, 5)
    };

    var referenceLabel = new Label
    {
        AutomationId = "AID_ShipRefNum_Label",
        FontSize = (double)FindTemplateResource("font14"),
        FontFamily = (string)FindTemplateResource("regularRoboto"),
        HorizontalTextAlignment = TextAlignment.Start,
        VerticalOptions = LayoutOptions.Center,
        VerticalTextAlignment = TextAlignment.Center
    };
    referenceLabel.SetBinding(Label.TextProperty, new Binding("ReferenceCodeValue"));
    // Visibility follows ReferenceNumberValue through the valueToIsVisible converter, while the
    // text shown comes from ReferenceCodeValue.
    referenceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReferenceNumberValue")
    {
        Converter = (IValueConverter)FindTemplateResource("valueToIsVisible")
    });
    referenceLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
    referenceLayout.Children.Add(referenceLabel);
    shipmentLayout.Children.Add(referenceLayout);

    var detailsLayout = new StackLayout
    {
        Orientation = StackOrientation.Horizontal,
        HorizontalOptions = LayoutOptions.FillAndExpand
    };

    // A hidden label carries the row's ShipmentId under a name registered in the row's own scope.
    var shipmentIdLabel = new Label { IsVisible = false };
    ((INameScope)nameScope).RegisterName("lbl_ShipmentId", shipmentIdLabel);
    shipmentIdLabel.StyleId = "lbl_ShipmentId";
    shipmentIdLabel.SetBinding(Label.TextProperty, new Binding("ShipmentId"));
    detailsLayout.Children.Add(shipmentIdLabel);

    var viewDetailsLabel = new Label
    {
        Text = (string)new TranslateExtension { Text = "View_Details" }.ProvideValue(null),
        HorizontalOptions = LayoutOptions.EndAndExpand,
        VerticalOptions = LayoutOptions.Center,
        FontSize = (double)FindTemplateResource("font14"),
        FontAttributes = FontAttributes.Bold,
        Margin = new Thickness(0, 0, 10, 0)
    };
    viewDetailsLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
    viewDetailsLabel.SetDynamicResource(Label.FontFamilyProperty, "boldRoboto");
    var viewDetailsTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
    viewDetailsTap.Tapped += ViewDetails_Tapped;
    viewDetailsLabel.GestureRecognizers.Add(viewDetailsTap);
    detailsLayout.Children.Add(viewDetailsLabel);
    shipmentLayout.Children.Add(detailsLayout);

    // TranslationX moves the drawn separator 5 units left without changing layout, which offsets
    // part of the row's 10-unit left padding.
    var separator = new BoxView
    {
        TranslationX = -5,
        Margin = new Thickness(0, 10, 0, 0),
        HorizontalOptions = LayoutOptions.FillAndExpand
    };
    // Like the icon source, a constant Source with no path binds HeightRequest to
    // AppConstants.BoxviewHeightRequest.
    separator.SetBinding(VisualElement.HeightRequestProperty, new Binding { Source = AppConstants.BoxviewHeightRequest });
    separator.SetDynamicResource(BoxView.ColorProperty, "BackgroundColor");
    shipmentLayout.Children.Add(separator);

    return shipmentLayout;
}
}
}
