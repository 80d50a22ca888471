/*
 * Builds, in code, the list cell for one proof document on the employee proof processing page.
 * CreateProofDocumentCell assembles the cell from icons, labels and taps made by the three helper
 * methods. The cell shows either a document row or an Attach button, switched by the item's
 * IsAttachButtonVisible. Taps and the button bind to commands on the page's BindingContext and
 * pass the cell's own item as the parameter.
 */
namespace TransApp.Views.EmployeePersona {
    using FFImageLoading.Svg.Forms;
    using TransApp.Helper;
    using TransApp.Localization;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;

    public partial class EmployeeProofProcessingPage : TransApp.Base.BaseContentPage {

        private ViewCell CreateProofDocumentCell() {
            var cell = new ViewCell();
            // Each cell gets its own name scope, so the fixed icon names registered below do not
            // collide across the many cells a list creates.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);

            var rootLayout = new StackLayout {
                Margin = new Thickness(0, 0, 0, 1),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var documentRow = new StackLayout {
                Padding = new Thickness(10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            documentRow.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");
            // The inverse converter shows this row only while IsAttachButtonVisible is false;
            // attachLayout below binds the same property without it, so one of the two is visible
            // for each item.
            documentRow.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsAttachButtonVisible", converter: (IValueConverter)FindResource("inverseBooleanConverter")));
            documentRow.SetBinding(VisualElement.OpacityProperty, new Binding("Opacity"));
            // Tapping anywhere on the row runs the page view model's AttachmentTappedCommand with
            // this cell's item.
            documentRow.GestureRecognizers.Add(CreateTap("BindingContext.AttachmentTappedCommand"));

            var documentIcon = CreateIcon(nameScope, "imgDocumentIcon", "AID_DocumentIcon", 24, LayoutOptions.Start, ImageConstants.GalleryIcon);
            Grid.SetColumn(documentIcon, 0);
            documentRow.Children.Add(documentIcon);

            var textLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 2,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            textLayout.Children.Add(CreateLabel("semiBoldRoboto", "font16", "DocName", "OnBackgroundColor"));
            textLayout.Children.Add(CreateLabel("regularRoboto", "font12", "DisplayCreatedBy", "OnSurfaceColor"));
            textLayout.Children.Add(CreateLabel("regularRoboto", "font12", "DisplayCreatedOn", "OnSurfaceColor"));
            documentRow.Children.Add(textLayout);

            var podIcon = CreateIcon(nameScope, "imgPODIcon", "AID_PODIcon", 30, LayoutOptions.End, ImageConstants.PODIcon);
            podIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPod"));
            documentRow.Children.Add(podIcon);

            var nextIcon = CreateIcon(nameScope, "listItemIcon", "AID_NextPage3", 18, LayoutOptions.End, ImageConstants.NextIcon_Blue);
            nextIcon.Margin = new Thickness(0, 0, 0, 0);
            nextIcon.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsInEditMode", converter: (IValueConverter)FindResource("inverseBooleanConverter")));
            documentRow.Children.Add(nextIcon);

            // The check and uncheck icons bind to separate flags and each runs the opposite
            // command, so tapping the visible one toggles the item's selection.
            var checkIcon = CreateIcon(nameScope, "imgCheckIcon", "AID_PODIcon", 18, LayoutOptions.End, ImageConstants.CheckIcon);
            checkIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCheckVisible"));
            checkIcon.GestureRecognizers.Add(CreateTap("BindingContext.UncheckCommand"));
            documentRow.Children.Add(checkIcon);

            var uncheckIcon = CreateIcon(nameScope, "imgUnCheckIcon", "AID_PODIcon", 18, LayoutOptions.End, ImageConstants.UnCheckIcon);
            uncheckIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUncheckVisible"));
            uncheckIcon.GestureRecognizers.Add(CreateTap("BindingContext.CheckCommand"));
            documentRow.Children.Add(uncheckIcon);

            rootLayout.Children.Add(documentRow);

            var attachLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            attachLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");
            attachLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAttachButtonVisible"));

            var attachButton = new Button {
                Margin = new Thickness(10),
                AutomationId = "AID_Attach_Button",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The command is read from the page (source: this), not from the item, while the
            // parameter "." passes the item bound to this cell.
            attachButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.UploadAttachCommand", source: this));
            attachButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            attachButton.SetDynamicResource(VisualElement.StyleProperty, "buttonNegativeStyle");
            // The translation is read once and assigned as plain text when the cell is built, so
            // it is not a live binding.
            attachButton.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "Attach" }).ProvideValue(null);
            attachButton.VerticalOptions = LayoutOptions.Center;
            attachLayout.Children.Add(attachButton);

            rootLayout.Children.Add(attachLayout);

            cell.View = rootLayout;
            return cell;
        }

        /// <summary>
        /// Binds the command path against the page so the command comes from the page's view model,
        /// and passes the cell's item as the parameter. This lets every cell share one command that
        /// acts on whichever item was tapped.
        /// </summary>
        private TapGestureRecognizer CreateTap(string commandPath) {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: this));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            return tap;
        }

        /// <summary>
        /// Creates a square SVG icon of the given size and registers it under name in the cell's
        /// scope. Names must stay distinct within one scope, because registering a name twice in a
        /// Xamarin.Forms NameScope throws.
        /// </summary>
        private SvgCachedImage CreateIcon(NameScope nameScope, string name, string automationId, double size, LayoutOptions horizontalOptions, string imageSource) {
            var icon = new SvgCachedImage {
                StyleId = name,
                Aspect = Aspect.AspectFit,
                AutomationId = automationId,
                HeightRequest = size,
                HorizontalOptions = horizontalOptions,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = size
            };
            ((INameScope)nameScope).RegisterName(name, icon);
            // The binding source is the fixed imageSource string, so the item does not affect it
            // and the picture comes only from passing that string through the imagetosvg
            // converter.
            icon.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty,
                new Binding(".", converter: (IValueConverter)FindResource("imagetosvg"), source: imageSource));
            return icon;
        }

        /// <summary>
        /// Font family and size are looked up once and cast, so those resources must hold a string
        /// and a double. Text color is a dynamic resource, so it follows later changes to the
        /// resource.
        /// </summary>
        private Label CreateLabel(string fontFamilyKey, string fontSizeKey, string textPath, string textColorKey) {
            var label = new Label {
                FontFamily = (string)FindResource(fontFamilyKey),
                FontSize = (double)FindResource(fontSizeKey)
            };
            label.SetBinding(Label.TextProperty, new Binding(textPath));
            label.SetDynamicResource(Label.TextColorProperty, textColorKey);
            return label;
        }
    }
}
