/*
 * Builds, in code, the view for one shipment item: a bold description line, a three-column grid of
 * title and value pairs for item number, quantity and weight, and a thin separator underneath.
 * Values come from bindings on relative paths, so the view shows whatever item becomes its binding
 * context. Titles are either translated fixed text or bound text, and each goes through the same
 * shared styling. Styles, fonts and sizes are fetched by key from the page's resources first and
 * then from the application's.
 */
namespace TransApp.Views.Pages {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using TransApp.Helper;
    using TransApp.Localization;
    
    
    public partial class ShipmentDetailsPage : TransApp.Base.BaseContentPage {
        
        /// <summary>
        /// No binding context is set here, so every bound path (ItemDescription, ItemNumber,
        /// PlannedQuantity, WeightTitle, PlannedWeight) resolves against whatever context the
        /// returned layout inherits or is given later.
        /// </summary>
        private View CreateShipmentItemView() {
            StackLayout rootLayout = new StackLayout();
            rootLayout.Orientation = StackOrientation.Vertical;
            rootLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            
            Label itemDescriptionLabel = new Label();
            itemDescriptionLabel.SetBinding(Label.TextProperty, "ItemDescription");
            itemDescriptionLabel.Margin = new Thickness(20, 0, 0, 2);
            itemDescriptionLabel.AutomationId = "AID_ShipmentDetailPage_ItemDescription";
            itemDescriptionLabel.HorizontalOptions = LayoutOptions.Start;
            itemDescriptionLabel.VerticalOptions = LayoutOptions.Center;
            itemDescriptionLabel.HorizontalTextAlignment = TextAlignment.Start;
            itemDescriptionLabel.VerticalTextAlignment = TextAlignment.Center;
            itemDescriptionLabel.Style = (Style)FindStaticResource("BlackNormalLabelStyle");
            itemDescriptionLabel.FontFamily = (string)FindStaticResource("semiBoldRoboto");
            itemDescriptionLabel.FontAttributes = FontAttributes.Bold;
            // As a dynamic resource, the size follows later changes to "font14" in the resources,
            // whereas the title labels read "font14" once when they are built.
            itemDescriptionLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
            rootLayout.Children.Add(itemDescriptionLabel);
            
            Grid detailsGrid = new Grid();
            detailsGrid.Padding = new Thickness(20, 0, 0, 0);
            // Three equal star columns split the width left after the 20-unit left padding into
            // thirds, one for each title and value pair.
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            
            StackLayout itemNumberLayout = new StackLayout();
            Grid.SetColumn(itemNumberLayout, 0);
            itemNumberLayout.Children.Add(CreateTitleLabel(Translate("Item_Number"), "AID_ShipmentDetailPage_ItemNumTitle"));
            itemNumberLayout.Children.Add(CreateValueLabel("ItemNumber", "AID_ShipmentDetailPage_ItemNumValue"));
            detailsGrid.Children.Add(itemNumberLayout);
            
            StackLayout quantityLayout = new StackLayout();
            Grid.SetColumn(quantityLayout, 1);
            quantityLayout.Children.Add(CreateTitleLabel(Translate("Quantity"), "AID_ShipmentDetailPage_QTYTitle"));
            quantityLayout.Children.Add(CreateValueLabel("PlannedQuantity", "AID_ShipmentDetailPage_QTYValue"));
            detailsGrid.Children.Add(quantityLayout);
            
            StackLayout weightLayout = new StackLayout();
            Grid.SetColumn(weightLayout, 2);
            // Unlike the other titles, this one is bound rather than translated, so its text comes
            // from the item's WeightTitle; it still gets the same title styling.
            Label weightTitleLabel = new Label();
            weightTitleLabel.SetBinding(Label.TextProperty, "WeightTitle");
            ApplyTitleLabelSettings(weightTitleLabel, "AID_ShipmentDetailPage_WeightTitle2");
            weightLayout.Children.Add(weightTitleLabel);
            weightLayout.Children.Add(CreateValueLabel("PlannedWeight", "AID_ShipmentDetailPage_PlannedWeight"));
            detailsGrid.Children.Add(weightLayout);
            
            rootLayout.Children.Add(detailsGrid);
            
            BoxView separator = new BoxView();
            // A binding with path "." and an explicit source binds to the source itself, so the
            // height equals the constant and does not depend on the item's binding context.
            separator.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", source: AppConstants.BoxviewHeightRequest));
            separator.Margin = new Thickness(20, 0, 0, 0);
            separator.SetDynamicResource(BoxView.ColorProperty, "BackgroundColor");
            rootLayout.Children.Add(separator);
            
            return rootLayout;
        }
        
        private Label CreateTitleLabel(string text, string automationId) {
            Label label = new Label();
            label.Text = text;
            ApplyTitleLabelSettings(label, automationId);
            return label;
        }
        
        /// <summary>
        /// Style is applied first and FontSize and FontFamily after it; values set directly on the
        /// label take precedence over any style setters for those same properties.
        /// </summary>
        private void ApplyTitleLabelSettings(Label label, string automationId) {
            label.AutomationId = automationId;
            label.HorizontalOptions = LayoutOptions.StartAndExpand;
            label.VerticalOptions = LayoutOptions.Center;
            label.Style = (Style)FindStaticResource("GrayNormalLabelStyle");
            // The result is unboxed to double, so "font14" must resolve to a boxed double in the
            // page or application resources.
            label.FontSize = (double)FindStaticResource("font14");
            label.FontFamily = (string)FindStaticResource("regularRoboto");
            label.HorizontalTextAlignment = TextAlignment.Start;
            label.VerticalTextAlignment = TextAlignment.Center;
        }
        
        /// <summary>
        /// Text color, font family and size are dynamic resources, so value labels pick up later
        /// resource changes, such as a swapped color set, without being rebuilt.
        /// </summary>
        private Label CreateValueLabel(string bindingPath, string automationId) {
            Label label = new Label();
            label.SetBinding(Label.TextProperty, bindingPath);
            label.AutomationId = automationId;
            label.HorizontalOptions = LayoutOptions.StartAndExpand;
            label.VerticalOptions = LayoutOptions.Center;
            label.HorizontalTextAlignment = TextAlignment.Start;
            label.VerticalTextAlignment = TextAlignment.Center;
            label.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            label.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            label.FontAttributes = FontAttributes.Bold;
            label.SetDynamicResource(Label.FontSizeProperty, "font18");
            return label;
        }
        
        private static string Translate(string key) {
            TranslateExtension translateExtension = new TranslateExtension();
            translateExtension.Text = key;
            // The extension is called directly with no service provider; the returned object is
            // cast to string, so the key's translation must come back as a string.
            return (string)((IMarkupExtension)translateExtension).ProvideValue(null);
        }
        
        /// <summary>
        /// Page resources are searched before application resources, so a page-level key hides one
        /// with the same name at the application level. When neither has the key, null is returned.
        /// </summary>
        private object FindStaticResource(string key) {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value)) {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value;
            }
            return null;
        }
    }
}
