/*
 * Builds, in code, the cell shown for each attachment item: a ViewCell whose vertical StackLayout
 * holds a horizontal row (document icon, three labels, then status, arrow and check icons) and,
 * under it, an "Attach" button area. The row and the button area are both driven by the item's
 * IsAttachButtonVisible value, the row through the inverseBooleanConverter resource and the button
 * area directly. Taps on the row, on the two check icons and on the button run commands read from
 * the BindingContext of the element found under the name "this", each passing the row's item as
 * parameter. Fonts and converters come from FindResource, which searches the resource dictionaries
 * in parentValues before the application's, and FindReference finds named elements through their
 * name scopes.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using TransApp.Helper;
using TransApp.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TransApp.Views.CarrierPersona
{
    public partial class CarrierProofProcessingPage : global::TransApp.Base.BaseContentPage
    {
        private sealed partial class aia
        {
            /// <summary>
            /// Each call creates a new element tree and a new name scope, so every cell gets its
            /// own controls; the value returned is always the ViewCell, though typed as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var view = new ViewCell();
                // The scope is attached to the cell itself, so the names registered below are
                // looked up within this cell only and the same names in other cells do not clash.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(view, nameScope);

                var documentIcon = new SvgCachedImage();
                var podIcon = new SvgCachedImage();
                var listItemIcon = new SvgCachedImage();
                var checkIcon = new SvgCachedImage();
                var unCheckIcon = new SvgCachedImage();

                // Each icon is registered under the same string it gets as StyleId, so it can be
                // found by that name from the cell's scope.
                nameScope.RegisterName("imgDocumentIcon", documentIcon);
                documentIcon.StyleId = "imgDocumentIcon";
                nameScope.RegisterName("imgPODIcon", podIcon);
                podIcon.StyleId = "imgPODIcon";
                nameScope.RegisterName("listItemIcon", listItemIcon);
                listItemIcon.StyleId = "listItemIcon";
                nameScope.RegisterName("imgCheckIcon", checkIcon);
                checkIcon.StyleId = "imgCheckIcon";
                nameScope.RegisterName("imgUnCheckIcon", unCheckIcon);
                unCheckIcon.StyleId = "imgUnCheckIcon";

                var stackLayout1 = new StackLayout();
                // The bottom margin of 1 leaves a one-unit gap below every cell.
                stackLayout1.Margin = new Thickness(0, 0, 0, 1);
                stackLayout1.HorizontalOptions = LayoutOptions.FillAndExpand;

                var stackLayout = new StackLayout();
                stackLayout.Padding = new Thickness(10);
                // A dynamic resource follows later changes to "SurfaceColor" instead of copying
                // its value once.
                stackLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");
                stackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                // This row and stackLayout2 both read IsAttachButtonVisible; only this one passes
                // it through the inverseBooleanConverter resource.
                stackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAttachButtonVisible", converter: (IValueConverter)FindResource("inverseBooleanConverter")));
                stackLayout.SetBinding(VisualElement.OpacityProperty, new Binding("Opacity"));
                stackLayout.Orientation = StackOrientation.Horizontal;
                stackLayout.Spacing = 10;
                stackLayout.VerticalOptions = LayoutOptions.CenterAndExpand;

                var tapGestureRecognizer = new TapGestureRecognizer();
                // The source is the element FindReference returns for "this", and the path goes
                // through its BindingContext, so the command comes from that context rather than
                // from the row's item.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.AttachmentTappedCommand", source: FindReference("this")));
                // The path "." passes the row's own data item to the command.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                stackLayout.GestureRecognizers.Add(tapGestureRecognizer);

                Grid.SetColumn(documentIcon, 0);
                documentIcon.Aspect = Aspect.AspectFit;
                documentIcon.AutomationId = "AID_DocumentIcon";
                documentIcon.HeightRequest = 24;
                documentIcon.HorizontalOptions = LayoutOptions.Start;
                // The path "." with an explicit source hands ImageConstants.GalleryIcon to the
                // "imagetosvg" converter, so this image does not depend on the row's data.
                documentIcon.SetBinding(CachedImage.SourceProperty, new Binding(".", converter: (IValueConverter)FindResource("imagetosvg"), source: ImageConstants.GalleryIcon));
                documentIcon.VerticalOptions = LayoutOptions.Center;
                documentIcon.WidthRequest = 24;
                stackLayout.Children.Add(documentIcon);

                var textLayout = new StackLayout();
                textLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                textLayout.Spacing = 2;
                textLayout.VerticalOptions = LayoutOptions.CenterAndExpand;

                var label = new Label();
                // The casts expect a string under "semiBoldRoboto" and a double under "font16"; a
                // value of another type under either key makes the cast throw while the cell is
                // built.
                label.FontFamily = (string)FindResource("semiBoldRoboto");
                label.FontSize = (double)FindResource("font16");
                label.SetBinding(Label.TextProperty, new Binding("DocName"));
                label.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
                textLayout.Children.Add(label);

                var label1 = new Label();
                label1.FontFamily = (string)FindResource("regularRoboto");
                label1.FontSize = (double)FindResource("font12");
                label1.SetBinding(Label.TextProperty, new Binding("DisplayCreatedBy"));
                label1.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
                textLayout.Children.Add(label1);

                var label2 = new Label();
                label2.FontFamily = (string)FindResource("regularRoboto");
                label2.FontSize = (double)FindResource("font12");
                label2.SetBinding(Label.TextProperty, new Binding("DisplayCreatedOn"));
                label2.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
                textLayout.Children.Add(label2);
                stackLayout.Children.Add(textLayout);

                podIcon.Aspect = Aspect.AspectFit;
                podIcon.AutomationId = "AID_PODIcon";
                podIcon.HeightRequest = 30;
                podIcon.HorizontalOptions = LayoutOptions.End;
                // The POD icon shows only for items whose IsPod is true.
                podIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPod"));
                podIcon.SetBinding(CachedImage.SourceProperty, new Binding(".", converter: (IValueConverter)FindResource("imagetosvg"), source: ImageConstants.PODIcon));
                podIcon.VerticalOptions = LayoutOptions.Center;
                podIcon.WidthRequest = 30;
                stackLayout.Children.Add(podIcon);

                listItemIcon.Margin = new Thickness(0, 0, 0, 0);
                listItemIcon.Aspect = Aspect.AspectFit;
                listItemIcon.AutomationId = "AID_NextPage3";
                listItemIcon.HeightRequest = 18;
                listItemIcon.HorizontalOptions = LayoutOptions.End;
                // The arrow is bound to IsInEditMode through the same inverseBooleanConverter
                // resource used for the row.
                listItemIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsInEditMode", converter: (IValueConverter)FindResource("inverseBooleanConverter")));
                listItemIcon.SetBinding(CachedImage.SourceProperty, new Binding(".", converter: (IValueConverter)FindResource("imagetosvg"), source: ImageConstants.NextIcon_Blue));
                listItemIcon.VerticalOptions = LayoutOptions.Center;
                listItemIcon.WidthRequest = 18;
                stackLayout.Children.Add(listItemIcon);

                checkIcon.Aspect = Aspect.AspectFit;
                checkIcon.AutomationId = "AID_PODIcon";
                checkIcon.HeightRequest = 18;
                checkIcon.HorizontalOptions = LayoutOptions.End;
                // IsCheckVisible and IsUncheckVisible are separate properties, so the item itself
                // decides whether one, both or neither of the two check icons shows.
                checkIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCheckVisible"));
                checkIcon.SetBinding(CachedImage.SourceProperty, new Binding(".", converter: (IValueConverter)FindResource("imagetosvg"), source: ImageConstants.CheckIcon));
                checkIcon.VerticalOptions = LayoutOptions.Center;
                checkIcon.WidthRequest = 18;
                var tapGestureRecognizer1 = new TapGestureRecognizer();
                // Tapping the checked icon runs UncheckCommand, the opposite state to the one it
                // shows.
                tapGestureRecognizer1.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.UncheckCommand", source: FindReference("this")));
                tapGestureRecognizer1.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                checkIcon.GestureRecognizers.Add(tapGestureRecognizer1);
                stackLayout.Children.Add(checkIcon);

                unCheckIcon.Aspect = Aspect.AspectFit;
                unCheckIcon.AutomationId = "AID_PODIcon";
                unCheckIcon.HeightRequest = 18;
                unCheckIcon.HorizontalOptions = LayoutOptions.End;
                unCheckIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUncheckVisible"));
                unCheckIcon.SetBinding(CachedImage.SourceProperty, new Binding(".", converter: (IValueConverter)FindResource("imagetosvg"), source: ImageConstants.UnCheckIcon));
                unCheckIcon.VerticalOptions = LayoutOptions.Center;
                unCheckIcon.WidthRequest = 18;
                var tapGestureRecognizer2 = new TapGestureRecognizer();
                // Tapping the unchecked icon runs CheckCommand, with the row's item as parameter.
                tapGestureRecognizer2.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CheckCommand", source: FindReference("this")));
                tapGestureRecognizer2.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                unCheckIcon.GestureRecognizers.Add(tapGestureRecognizer2);
                stackLayout.Children.Add(unCheckIcon);

                stackLayout1.Children.Add(stackLayout);

                var stackLayout2 = new StackLayout();
                stackLayout2.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");
                stackLayout2.HorizontalOptions = LayoutOptions.FillAndExpand;
                // Shown under the same IsAttachButtonVisible value that drives the row above, but
                // bound without a converter.
                stackLayout2.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAttachButtonVisible"));

                var button = new Button();
                button.Margin = new Thickness(10);
                button.AutomationId = "AID_Attach_Button";
                button.SetBinding(Button.CommandProperty, new Binding("BindingContext.UploadAttachCommand", source: FindReference("this")));
                button.SetBinding(Button.CommandParameterProperty, new Binding("."));
                button.HorizontalOptions = LayoutOptions.FillAndExpand;
                button.SetDynamicResource(VisualElement.StyleProperty, "buttonNegativeStyle");
                // The button text comes from the "Attach" key, resolved once while the cell is
                // built and with a null service provider.
                var translateExtension = new TranslateExtension() {
                    Text = "Attach"
                };
                button.Text = (string)translateExtension.ProvideValue(null);
                button.VerticalOptions = LayoutOptions.Center;
                stackLayout2.Children.Add(button);
                stackLayout1.Children.Add(stackLayout2);

                // The outer stack holds both the row and the button area and becomes the cell's
                // content.
                view.View = stackLayout1;
                return view;
            }

            /// <summary>
            /// Walks parentValues in order and returns the first resource found under the key;
            /// values that are not a VisualElement, or whose Resources is null, are skipped. For
            /// example, if the first parent lacks "font16" and the second has it, the second's
            /// value is used and the application resources are never read.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var value in parentValues)
                {
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                        return resource;
                }
                // Reached only when no parent holds the key, so the application-level dictionary
                // is the last place searched.
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// Returns the first element registered under the name in the name scope of any
            /// BindableObject in parentValues, searched in order.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (var value in parentValues)
                {
                    if (value is BindableObject bindable && NameScope.GetNameScope(bindable) is INameScope scope)
                    {
                        var found = scope.FindByName(name);
                        // A scope without the name does not end the search; the loop moves on to
                        // the next parent.
                        if (found != null)
                            return found;
                    }
                }
                // Null when no parent scope knows the name, leaving null as the source of the
                // command bindings that asked for it.
                return null;
            }
        }
    }
}
