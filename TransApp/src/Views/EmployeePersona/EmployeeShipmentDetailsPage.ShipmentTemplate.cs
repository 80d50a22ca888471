/*
 * Builds, in code, the row template for the shipment items on an employee shipment details page,
 * and wires it into the layouts declared in XAML. The constructor sets the view model as binding
 * context, gives itemsLayout a template from CreateShipmentItemTemplate, and gives
 * refNumbersLayout a template built from TemplateForPalletsEntry. Each row stacks a bold
 * description, a three-column grid of title and value pairs for item number, quantity and weight,
 * and a thin separator. Title and value labels come from two helpers, which read styles and fonts
 * through GetStaticResource: page resources first, then application resources.
 */
using LorleVo.Behavior;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.ViewModels.EmployeePersona;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    public partial class EmployeeShipmentDetailsPage : BaseContentPage
    {
        public EmployeeShipmentDetailsPage(EmployeeShipmentDetailsViewModel viewModel)
        {
            // InitializeComponent has to run before the template calls, because itemsLayout and
            // refNumbersLayout are only assigned when the XAML loads.
            InitializeComponent();
            BindingContext = viewModel;
            BindableLayout.SetItemTemplate(itemsLayout, CreateShipmentItemTemplate());
            BindableLayout.SetItemTemplate(refNumbersLayout, new DataTemplate(TemplateForPalletsEntry));

            // The cast assumes the page content is a Layout; any other view type here throws
            // InvalidCastException.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ((Layout)this.Content).Padding = new Thickness(0, 40, 0, 0);
            }
        }

        private DataTemplate CreateShipmentItemTemplate()
        {
            // Xamarin runs this factory once per bound item, so each item gets its own controls,
            // and their bindings resolve against that item.
            return new DataTemplate(() =>
            {
                var root = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var descriptionLabel = new Label
                {
                    Margin = new Thickness(20, 0, 0, 2),
                    AutomationId = "AID_ShipmentDetailPage_ItemDescription",
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center
                };
                descriptionLabel.SetBinding(Label.TextProperty, "ItemDescription");
                // Values set directly on the label after the style take precedence over the
                // style's setters, so the font family and bold attribute below win.
                descriptionLabel.Style = (Style)GetStaticResource("BlackNormalLabelStyle");
                descriptionLabel.FontFamily = (string)GetStaticResource("semiBoldRoboto");
                descriptionLabel.FontAttributes = FontAttributes.Bold;
                // A dynamic resource keeps the size in step with later changes to "font14"; the
                // title labels instead copy that value once.
                descriptionLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                root.Children.Add(descriptionLabel);

                var grid = new Grid
                {
                    Padding = new Thickness(20, 0, 0, 0)
                };
                // Three star columns share the width equally: with a 360-wide row less the 20 left
                // padding, each gets about 113.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var itemNumberTitle = CreateTitleLabel("AID_ShipmentDetailPage_ItemNumTitle");
                // The translation is looked up once when the row is built, so the title stays a
                // fixed string afterwards.
                itemNumberTitle.Text = (string)new TranslateExtension { Text = "Item_Number" }.ProvideValue(null);
                var itemNumberColumn = new StackLayout();
                itemNumberColumn.Children.Add(itemNumberTitle);
                itemNumberColumn.Children.Add(CreateValueLabel("ItemNumber", "AID_ShipmentDetailPage_ItemNumValue"));
                Grid.SetColumn(itemNumberColumn, 0);
                grid.Children.Add(itemNumberColumn);

                var quantityTitle = CreateTitleLabel("AID_ShipmentDetailPage_QTYTitle");
                quantityTitle.Text = (string)new TranslateExtension { Text = "Quantity" }.ProvideValue(null);
                var quantityColumn = new StackLayout();
                quantityColumn.Children.Add(quantityTitle);
                quantityColumn.Children.Add(CreateValueLabel("PlannedQuantity", "AID_ShipmentDetailPage_QTYValue"));
                Grid.SetColumn(quantityColumn, 1);
                grid.Children.Add(quantityColumn);

                var weightTitle = CreateTitleLabel("AID_ShipmentDetailPage_WeightTitle2");
                // Unlike the other two titles, the weight title is bound to the item's WeightTitle
                // rather than translated here.
                weightTitle.SetBinding(Label.TextProperty, "WeightTitle");
                var weightColumn = new StackLayout();
                weightColumn.Children.Add(weightTitle);
                weightColumn.Children.Add(CreateValueLabel("PlannedWeight", "AID_ShipmentDetailPage_PlannedWeight"));
                Grid.SetColumn(weightColumn, 2);
                grid.Children.Add(weightColumn);

                root.Children.Add(grid);

                var separator = new BoxView
                {
                    Margin = new Thickness(20, 0, 0, 0)
                };
                // The binding's source is the constant itself with path ".", so the height comes
                // from AppConstants.BoxviewHeightRequest and not from the item.
                separator.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", source: AppConstants.BoxviewHeightRequest));
                separator.SetDynamicResource(BoxView.ColorProperty, "BackgroundColor");
                root.Children.Add(separator);

                return root;
            });
        }

        private Label CreateTitleLabel(string automationId)
        {
            var label = new Label
            {
                AutomationId = automationId,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            label.Style = (Style)GetStaticResource("GrayNormalLabelStyle");
            // If "font14" is in neither dictionary, the lookup returns null and unboxing it to
            // double throws.
            label.FontSize = (double)GetStaticResource("font14");
            label.FontFamily = (string)GetStaticResource("regularRoboto");
            label.HorizontalTextAlignment = TextAlignment.Start;
            label.VerticalTextAlignment = TextAlignment.Center;
            return label;
        }

        private Label CreateValueLabel(string path, string automationId)
        {
            var label = new Label
            {
                AutomationId = automationId,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.SetBinding(Label.TextProperty, path);
            label.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            label.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            label.FontAttributes = FontAttributes.Bold;
            label.SetDynamicResource(Label.FontSizeProperty, "font18");
            return label;
        }

        /// <summary>
        /// Returns null when the key is in neither dictionary, so callers' casts decide what a
        /// missing key does.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            object appValue = null;
            // If there is no current application or it has no resources, appValue stays null.
            Application.Current?.Resources?.TryGetValue(key, out appValue);
            return appValue;
        }
	}
}
