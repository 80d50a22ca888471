/*
 * Builds, in code, the visual tree for one shipment row and resolves its resources. The row's
 * binding context supplies the shipment fields. Tapping the header runs a command taken from the
 * page's own binding context, with the row's ShipmentId as the parameter. Values fetched through
 * FindStaticResource are read once while the row is built. Those set with SetDynamicResource keep
 * following later changes to the resource dictionaries.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using TransApp.Helper;
using TransApp.Views.ViewComponents;

namespace TransApp.Views.EmployeePersona
{
    public partial class EmployeeShipmentsPage : Base.BaseContentPage
    {
		/// <summary>
		/// Creates a fresh row each time it is called and returns its root as an object. Two hidden
		/// labels carry ShipmentId and ShipmentNumber, and a visible header shows the row.
		/// </summary>
		private object LoadShipmentItemTemplate () {
		var shipmentIdLabel = new Label () {StyleId = "lbl_ShipmentId", IsVisible = false};
		shipmentIdLabel.SetBinding(Label.TextProperty, "ShipmentId");

		var shipmentNumberHiddenLabel = new Label () {StyleId = "lbl_ShimmentNumber", IsVisible = false};
		shipmentNumberHiddenLabel.SetBinding(Label.TextProperty, "ShipmentNumber");

		var seqLabel = new Label () {AutomationId = "AID_StopDetailPage_StopType", FontSize = (double)FindStaticResource("font14"), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center};
		seqLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
		seqLabel.SetBinding(Label.TextProperty, "Seq");
		seqLabel.SetDynamicResource(Label.FontFamilyProperty, "boldRoboto");

		// Equal 30-unit width and height with a corner radius of half that (15) make the frame a
		// circle around the sequence number.
		var seqFrame = new Frame () {HeightRequest = 30d, WidthRequest = 30d, CornerRadius = 15f, Padding = new Thickness(0d), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, BackgroundColor = (Color)FindStaticResource("CircleShipmentNumberBgColor"), Content = seqLabel};

		var shipmentNumberLabel = new Label () {AutomationId = "AID_StopRefNum_ShipmentNumber", HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center};
		shipmentNumberLabel.SetBinding(Label.TextProperty, "ShipmentNumber");
		shipmentNumberLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
		shipmentNumberLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
		shipmentNumberLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");

		var referenceLabel = new Label () {AutomationId = "AID_StopRefNum_Label", FontSize = (double)FindStaticResource("font14"), FontFamily = (string)FindStaticResource("regularRoboto"), HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center};
		referenceLabel.SetBinding(Label.TextProperty, "ReferenceCodeValue");
		referenceLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
		// Visibility follows ReferenceNumberValue through the "valueToIsVisible" converter,
		// independently of the bound text.
		referenceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReferenceNumberValue", converter: (IValueConverter)FindStaticResource("valueToIsVisible")));

		var listItemIcon = new SvgCachedImage () {StyleId = "listItemIcon", HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.CenterAndExpand, AutomationId = "AID_NextPage", Aspect = Aspect.AspectFit, HeightRequest = 20d, WidthRequest = 20d};
		// The path "." with an explicit source binds to the ImageConstants.NextIcon_Blue value
		// itself rather than the row item, so every row shows the same icon after conversion.
		listItemIcon.SetBinding(CachedImage.SourceProperty, new Binding(".", converter: (IValueConverter)FindStaticResource("imagetosvg"), source: ImageConstants.NextIcon_Blue));

		var itemTap = new TapGestureRecognizer ();
		// Using the page as the source reaches the page's view model command, which the row's own
		// binding context does not have.
		itemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShipmentItemClicked", source: this));
		// This binding has no source, so it reads ShipmentId from the row item the recognizer
		// inherits.
		itemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ShipmentId");

		// Attaching the recognizer here makes a tap anywhere in the header, badge and icon
		// included, fire the command.
		var headerView = new StackLayout () {StyleId = "Header_View", VerticalOptions = LayoutOptions.Start, Padding = new Thickness(0d, 5d, 0d, 5d), GestureRecognizers = {itemTap}, Children = {
			new StackLayout () {Orientation = StackOrientation.Horizontal, Padding = new Thickness(10d, 5d, 10d, 5d), Children = {
				new StackLayout () {Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.StartAndExpand, Children = {
					seqFrame,
					new StackLayout () {Spacing = 3d, VerticalOptions = LayoutOptions.Center, Children = {shipmentNumberLabel, referenceLabel}}
				}},
				new StackLayout () {Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, Children = {listItemIcon}}
			}}
		}};
		headerView.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");

		var root = new StackLayout () {Orientation = StackOrientation.Vertical, Spacing = 0d, Children = {shipmentIdLabel, shipmentNumberHiddenLabel, headerView}};

		// Each row gets its own name scope, so the same names can repeat across rows and be found
		// from that row's root.
		var nameScope = new NameScope ();
		NameScope.SetNameScope(root, nameScope);
		((INameScope)nameScope).RegisterName("lbl_ShipmentId", shipmentIdLabel);
		((INameScope)nameScope).RegisterName("lbl_ShimmentNumber", shipmentNumberHiddenLabel);
		((INameScope)nameScope).RegisterName("Header_View", headerView);
		((INameScope)nameScope).RegisterName("listItemIcon", listItemIcon);

		return root;
	}

		/// <summary>
		/// Checks the page dictionary first and falls back to the application dictionary, which is
		/// indexed directly with no presence check.
		/// </summary>
		private object FindStaticResource (string key) {
		if (Resources != null && Resources.TryGetValue(key, out var value))
			return value;
		return Application.Current.Resources[key];
	}
}
}
