/*
 * Builds the carrier's load details page, whose list of stops is drawn by a data template built in
 * code rather than in markup. The constructor loads the markup, sets the supplied view model as
 * binding context, and then attaches the template to stopsLayout as its bindable item template.
 * Each stop card binds its status band, initial, name, location and automation ids to the stop
 * item. Taps on a card go to a command on the page's view model, with the tapped stop passed as
 * the parameter.
 */
using TransApp.Base;
using TransApp.Helper;
using TransApp.ViewModels.CarrierPersona;
using TransApp.Views.CustomControls;
using Xamarin.Forms;
using FFImageLoading.Svg.Forms;
using Color = Xamarin.Forms.Color;

namespace TransApp.Views.CarrierPersona
{
    public partial class CarrierLoadDetailsPage : BaseContentPage
    {
        public CarrierLoadDetailsPage(CarrierLoadDetailsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            // stopsLayout is assigned by InitializeComponent, so this call has to come after it or
            // the field would still be null.
            BindableLayout.SetItemTemplate(stopsLayout, LoadDataTemplate());
        }

        DataTemplate LoadDataTemplate()
        {
            // The factory lambda runs once for each stop item, so every card gets its own new
            // views. The cards share only application resources.
            return new DataTemplate(() =>
            {
                ContentView loadStopView = new ContentView();
                TapGestureRecognizer stopTapGesture = new TapGestureRecognizer() { NumberOfTapsRequired = 1 };
                // Inside a card the BindingContext is the stop item, so the command is resolved
                // from the page itself: the path goes through the page's BindingContext to the
                // view model's IOnStopItemClicked.
                stopTapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.IOnStopItemClicked", source: this));
                // The path "." binds the parameter to the card's own context, so the command
                // receives the tapped stop item itself.
                stopTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                loadStopView.GestureRecognizers.Add(stopTapGesture);
                StackLayout loadTypeLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical, Spacing = 0,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                loadTypeLayout.SetBinding(StackLayout.AutomationIdProperty, "StopCardAutomationId");
                AbsoluteLayout boxAbsoluteLayout = new AbsoluteLayout { Padding = new Thickness(0) };
                // The status band's visibility comes from DisplayStatus passed through the
                // stringLengthToBool resource. If that resource is not an IValueConverter, the as
                // cast yields null and the binding runs without a converter.
                boxAbsoluteLayout.SetBinding(AbsoluteLayout.IsVisibleProperty, "DisplayStatus",
                    converter:
                    Application.Current.Resources["stringLengthToBool"] as IValueConverter);
                boxAbsoluteLayout.SetBinding(StackLayout.AutomationIdProperty, "AID_Assignment_Status");
                boxAbsoluteLayout.HorizontalOptions = LayoutOptions.End;

                SvgCachedImage statusImage = new SvgCachedImage
                {
                    Aspect = Aspect.AspectFit, WidthRequest=100, 
                    HorizontalOptions=LayoutOptions.End, VerticalOptions=LayoutOptions.Fill
                };

                statusImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "CarrierStatusBackgroundIcon");
                // Rectangle(0, 0, 1, 1) with AbsoluteLayoutFlags.All is proportional, so the
                // background image fills the whole band.
                boxAbsoluteLayout.Children.Add(statusImage, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

                Xamarin.Forms.Label label = new Xamarin.Forms.Label
                {
                    Margin = new Thickness(5, 0, 12, 0)
                };

                // A dynamic resource follows later changes to the font12 entry. The FontFamily
                // lookup below reads the dictionary only once and throws if the key is missing.
                label.SetDynamicResource(Xamarin.Forms.Label.FontSizeProperty, "font12");

                label.SetBinding(Xamarin.Forms.Label.TextProperty, "TranslatedDisplayStatus");
                label.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "OnPrimaryColor");
                label.FontFamily = (string)Application.Current.Resources["semiBoldRoboto"];
                label.VerticalOptions = LayoutOptions.Center;
                label.HorizontalOptions = LayoutOptions.End;
                label.HorizontalTextAlignment = TextAlignment.End;
                label.AutomationId = "AID_Assignment_Status";
                // The label uses the same full-size bounds as the image and is added after it, so
                // its text is drawn on top of the status background.
                boxAbsoluteLayout.Children.Add(label, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

                loadTypeLayout.Children.Add(boxAbsoluteLayout);

                // This horizontal row holds, in order, the round initial badge, the stacked text
                // fields and the next arrow.
                var container = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal, Margin = 10,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                // A 40 by 40 frame with CornerRadius 20 gives a circle.
                ElevatedFrame frame = new ElevatedFrame
                {
                    HeightRequest = 40, WidthRequest = 40, CornerRadius = 20, Padding = 0,
                    VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center
                };

                // This is a direct cast of a one-time lookup. It throws if the entry is not a
                // Color, and unlike the dynamic resources it does not follow later theme changes.
                frame.BackgroundColor = (Color)Application.Current.Resources["PrimaryVariantColor"];

                Xamarin.Forms.Label initialLabel = new Xamarin.Forms.Label();
                initialLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "StopInitial");
                initialLabel.SetBinding(Xamarin.Forms.Label.AutomationIdProperty, "StopInitialAutomationId");
                initialLabel.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "OnPrimaryColor");
                initialLabel.SetDynamicResource(Xamarin.Forms.Label.FontSizeProperty, "font14");
                initialLabel.FontAttributes = FontAttributes.Bold;
                initialLabel.HorizontalOptions = LayoutOptions.Center;
                initialLabel.VerticalOptions = LayoutOptions.Center;

                frame.Content = initialLabel;

                container.Children.Add(frame);

                // StartAndExpand lets the text column take the spare width, which pushes the arrow
                // column to the right edge.
                var fieldsContainer = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand, Margin = new Thickness(0, 0, 10, 0),
                    Spacing = 0, VerticalOptions = LayoutOptions.CenterAndExpand
                };

                Xamarin.Forms.Label nameLabel = new Xamarin.Forms.Label();
                nameLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "StopName");
                nameLabel.SetBinding(Xamarin.Forms.Label.AutomationIdProperty, "StopNameAutomationId");
                nameLabel.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "OnBackgroundColor");
                nameLabel.SetDynamicResource(Xamarin.Forms.Label.FontSizeProperty, "font14");
                nameLabel.FontFamily = (string)Application.Current.Resources["semiBoldRoboto"];
                // Tail truncation keeps long names from wrapping and cuts them off at the end
                // instead.
                nameLabel.LineBreakMode = LineBreakMode.TailTruncation;
                nameLabel.HorizontalOptions = LayoutOptions.StartAndExpand;

                fieldsContainer.Children.Add(nameLabel);

                Xamarin.Forms.Label locationLabel = new Xamarin.Forms.Label();
                locationLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "StopLocation");
                locationLabel.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "OnBackgroundColor");
                locationLabel.SetDynamicResource(Xamarin.Forms.Label.FontSizeProperty, "font14");
                locationLabel.SetBinding(Xamarin.Forms.Label.AutomationIdProperty, "AID_stopCountry");
                locationLabel.FontFamily = (string)Application.Current.Resources["semiBoldRoboto"];
                locationLabel.LineBreakMode = LineBreakMode.TailTruncation;
                locationLabel.HorizontalOptions = LayoutOptions.StartAndExpand;

                fieldsContainer.Children.Add(locationLabel);

                Xamarin.Forms.Label cityContryLabel = new Xamarin.Forms.Label();
                cityContryLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "LocationID");
                cityContryLabel.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "OnBackgroundColor");
                cityContryLabel.SetDynamicResource(Xamarin.Forms.Label.FontSizeProperty, "font14");
                cityContryLabel.SetBinding(Xamarin.Forms.Label.AutomationIdProperty, "AID_LocationID");
                cityContryLabel.FontFamily = (string)Application.Current.Resources["semiBoldRoboto"];
                cityContryLabel.LineBreakMode = LineBreakMode.TailTruncation;
                cityContryLabel.HorizontalOptions = LayoutOptions.StartAndExpand;

                fieldsContainer.Children.Add(cityContryLabel);

                container.Children.Add(fieldsContainer);

                var secondContainer = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                SvgCachedImage nextIcon = new SvgCachedImage
                {
                    Aspect = Aspect.AspectFit, HeightRequest = 20, WidthRequest = 20,
                    HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The binding source here is the constant ImageConstants.NextIcon_Blue rather than
                // the stop item. With the path ".", that constant goes through the imagetosvg
                // converter, so every card shows the same icon.
                nextIcon.SetBinding(SvgCachedImage.SourceProperty,
                    new Binding(".", converter: Application.Current.Resources["imagetosvg"] as IValueConverter,
                        source: ImageConstants.NextIcon_Blue));
                nextIcon.SetBinding(SvgCachedImage.AutomationIdProperty, "StopNextIconAutomationId");
                secondContainer.Children.Add(nextIcon);

                container.Children.Add(secondContainer);

                loadTypeLayout.Children.Add(container);

                BoxView separator = new BoxView
                {
                    Margin = new Thickness(0, 0, 0, 0), HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                // Binding to a constant source gives every separator the height
                // AppConstants.BoxviewHeightRequest, whatever the stop item holds.
                separator.SetBinding(VisualElement.HeightRequestProperty,
                    new Binding(".", source: AppConstants.BoxviewHeightRequest));
                separator.SetDynamicResource(BoxView.ColorProperty, "BackgroundColor");

                loadTypeLayout.Children.Add(separator);

                loadStopView.Content = loadTypeLayout;

                // The bindable layout sets this root view's BindingContext to the stop item, which
                // makes the relative paths above resolve against that stop.
                return loadStopView;
            });
        }
    }
}
