/*
 * Builds the trip details page, binding it to its view model and creating in code the row template
 * for each stop in the bindable layout named stopsLayout. Each row is a tappable card with a
 * status badge over a background image, a round badge with the stop initial, the stop name and
 * location, a next icon and a separator. Bindings inside a row resolve against the stop item,
 * except the tap command, which reaches back to the page's view model. Styles and converters come
 * from FindStaticResource, which checks page resources before application resources.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using TransApp.Base;
using TransApp.Helper;
using TransApp.ViewModels.EmployeePersona;
using TransApp.Views.CustomControls;
using Xamarin.Forms;

namespace TransApp.Views.EmployeePersona
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class EmployeeTripDetailsPage : BaseContentPage
    {
        public EmployeeTripDetailsPage(EmployeeTripDetailsViewModel viewModel)
        {
            // InitializeComponent must run first because it assigns the stopsLayout field from the
            // XAML; setting the template before it would pass a null layout.
            InitializeComponent();
            BindingContext = viewModel;
            // The factory delegate makes DataTemplate call LoadDataTemplate once per item, so
            // every stop gets its own view tree, and that item becomes the BindingContext for all
            // relative bindings below.
            BindableLayout.SetItemTemplate(stopsLayout, new DataTemplate(LoadDataTemplate));
        }

        /// <summary>
        /// LoadDataTemplate
        /// </summary>
        /// <returns></returns>
        internal object LoadDataTemplate()
        {
            // The badge image fills the AbsoluteLayout and the status label is added after it, so
            // the text is drawn on top of the image.
            var statusBackgroundImage = new SvgCachedImage
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 100,
                Aspect = Aspect.AspectFit,
            };
            // With flags set to All, the rectangle (0, 0, 1, 1) is read as proportions of the
            // parent, so the element covers the whole badge area.
            AbsoluteLayout.SetLayoutBounds(statusBackgroundImage, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(statusBackgroundImage, AbsoluteLayoutFlags.All);
            statusBackgroundImage.SetBinding(CachedImage.SourceProperty, new Binding("CarrierStatusBackgroundIcon"));

            // The font family is read once through FindStaticResource and cast to string, so the
            // resource under that key must hold a string.
            var statusLabel = new Label
            {
                Margin = new Thickness(5, 0, 12, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.End,
                FontFamily = (string)FindStaticResource("semiBoldRoboto"),
                AutomationId = "AID_Assignment_Status"
            };
            AbsoluteLayout.SetLayoutBounds(statusLabel, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(statusLabel, AbsoluteLayoutFlags.All);
            // Dynamic resources keep tracking their key, so a theme change at runtime updates this
            // size and colour, unlike the values read through FindStaticResource.
            statusLabel.SetDynamicResource(Label.FontSizeProperty, "font12");
            statusLabel.SetBinding(Label.TextProperty, new Binding("TranslatedDisplayStatus"));
            statusLabel.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");

            var statusLayout = new AbsoluteLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.End,
                Children =
                {
                    statusBackgroundImage,
                    statusLabel
                }
            };
            // Visibility follows the untranslated DisplayStatus through the stringLengthToBool
            // converter, while the label shows TranslatedDisplayStatus.
            statusLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("DisplayStatus", converter: (IValueConverter)FindStaticResource("stringLengthToBool")));
            // Unlike the label's fixed AutomationId, this id is read from an item property named
            // AID_Assignment_Status.
            statusLayout.SetBinding(Element.AutomationIdProperty, new Binding("AID_Assignment_Status"));

            var stopInitialLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            stopInitialLabel.SetBinding(Label.TextProperty, new Binding("StopInitial"));
            stopInitialLabel.SetBinding(Element.AutomationIdProperty, new Binding("StopInitialAutomationId"));
            stopInitialLabel.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");
            stopInitialLabel.SetDynamicResource(Label.FontSizeProperty, "font14");

            // A corner radius of 20 on a 40 by 40 frame, half its size, draws the initial inside a
            // circle.
            var stopInitialFrame = new ElevatedFrame
            {
                HeightRequest = 40,
                WidthRequest = 40,
                CornerRadius = 20,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Content = stopInitialLabel
            };
            stopInitialFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryVariantColor");

            var stopNameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontFamily = (string)FindStaticResource("semiBoldRoboto"),
            };
            stopNameLabel.SetBinding(Label.TextProperty, new Binding("StopName"));
            stopNameLabel.SetBinding(Element.AutomationIdProperty, new Binding("StopNameAutomationId"));
            stopNameLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            stopNameLabel.SetDynamicResource(Label.FontSizeProperty, "font14");

            var stopLocationLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontFamily = (string)FindStaticResource("semiBoldRoboto")
            };
            stopLocationLabel.SetBinding(Label.TextProperty, new Binding("StopLocation"));
            stopLocationLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            stopLocationLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
            stopLocationLabel.SetBinding(Element.AutomationIdProperty, new Binding("AID_stopCountry"));

            var stopDetailsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0, 0, 10, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    stopNameLabel,
                    stopLocationLabel
                }
            };

            var nextIcon = new SvgCachedImage
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                WidthRequest = 20,
            };
            // The "." path with an explicit source binds to the constant
            // ImageConstants.NextIcon_Blue instead of the stop item, and the imagetosvg converter
            // turns it into the image source.
            nextIcon.SetBinding(CachedImage.SourceProperty, new Binding(".", converter: (IValueConverter)FindStaticResource("imagetosvg"), source: ImageConstants.NextIcon_Blue));
            nextIcon.SetBinding(Element.AutomationIdProperty, new Binding("StopNextIconAutomationId"));

            var nextIconLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    nextIcon
                }
            };

            // The row places the initial circle, the name and location column, and the next icon
            // side by side, with a 10 unit margin on every side.
            var stopInfoLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    stopInitialFrame,
                    stopDetailsLayout,
                    nextIconLayout
                }
            };

            var separator = new BoxView
            {
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
            // The same self-source binding sets the separator height from
            // AppConstants.BoxviewHeightRequest instead of a stop property.
            separator.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", source: AppConstants.BoxviewHeightRequest));
            separator.SetDynamicResource(BoxView.ColorProperty, "BackgroundColor");

            // The card stacks the badge, the stop row and the separator with no spacing, so the
            // separator sits directly under the row.
            var stopCardLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    statusLayout,
                    stopInfoLayout,
                    separator
                }
            };
            stopCardLayout.SetBinding(Element.AutomationIdProperty, new Binding("StopCardAutomationId"));

            var tapGestureRecognizer = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };
            // Because the source is the page, the path resolves to the IOnStopItemClicked command
            // on the page's view model, not on the stop item.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.IOnStopItemClicked", source: this));
            // The "." path passes the stop item itself as the parameter, so the command knows
            // which stop was tapped.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            // Wrapping the card in a ContentView that owns the recognizer makes a tap anywhere on
            // the card fire the command.
            return new ContentView
            {
                GestureRecognizers =
                {
                    tapGestureRecognizer
                },
                Content = stopCardLayout
            };
        }

        /// <summary>
        /// Looks in the page's own Resources first, so a page entry overrides an application entry
        /// with the same key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            // Falls back to the application dictionary, whose indexer throws if the key is missing
            // there as well, so a mistyped key fails while the template is being built.
            return Application.Current.Resources[key];
        }
    }
}
