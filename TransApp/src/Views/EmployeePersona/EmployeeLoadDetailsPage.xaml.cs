/*
 * Builds a Xamarin.Forms page that lists a load's stops as tappable cards built in code rather
 * than XAML. The constructor makes the injected view model the binding context and gives the stops
 * layout a DataTemplate whose factory, the nested StopCardTemplate, builds one card per stop item.
 * Each card binds its text, images and automation ids to its own stop item, but its tap command is
 * resolved through the page's binding context. Colours and font sizes come from dynamic resources,
 * and fonts and converters from static resources looked up on the page first, then on the
 * application.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using TransApp.Base;
using TransApp.Helper;
using TransApp.ViewModels.EmployeePersona;
using TransApp.Views.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeLoadDetailsPage : BaseContentPage
    {
        /// <summary>
        /// Refers to the same view model instance that is set as BindingContext.
        /// </summary>
        EmployeeLoadDetailsViewModel _employeeloaddetailsviewmodel;

        public EmployeeLoadDetailsPage(EmployeeLoadDetailsViewModel viewModel)
        {
            InitializeComponent();
            // The chained assignment stores the view model in the field and makes it the page's
            // binding context in one step.
            BindingContext = _employeeloaddetailsviewmodel = viewModel;
            // Must run after InitializeComponent, which creates the named stopsLayout element. The
            // factory is invoked once per stop item, and passing the page lets each card reach the
            // page's binding context and resources.
            BindableLayout.SetItemTemplate(stopsLayout, new DataTemplate(new StopCardTemplate(this).LoadDataTemplate));

            // Only tablets get the width cap, so phones keep the frame's layout width.
            if (Device.Idiom == TargetIdiom.Tablet)
                frm.WidthRequest = AppConstants.FrameMaxWidth;
        }

        /// <summary>
        /// Builds the visual tree for a single stop card; holds only the owning page, used for
        /// command binding and resource lookup.
        /// </summary>
        private sealed class StopCardTemplate
        {
            readonly EmployeeLoadDetailsPage _page;

            internal StopCardTemplate(EmployeeLoadDetailsPage page)
            {
                _page = page;
            }

            /// <summary>
            /// Returns a fresh ContentView each time it is called, so cards never share views.
            /// BindableLayout gives the returned view the stop item as its BindingContext, so plain
            /// paths such as "StopName" resolve against that item.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var stopCard = new ContentView();

                var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The card's own context is the stop item, so the command is reached through the
                // page instead: path BindingContext.IOnStopItemClicked with the page as source
                // resolves to the view model's command.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.IOnStopItemClicked", source: _page));
                // The "." path passes the tapped stop item itself as the command parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                stopCard.GestureRecognizers.Add(tapGesture);

                var cardLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                cardLayout.SetBinding(Element.AutomationIdProperty, "StopCardAutomationId");

                // Status badge
                var statusLayout = new AbsoluteLayout
                {
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.End
                };
                // The badge's visibility is derived from DisplayStatus through the converter
                // stored under stringLengthToBool. If that key is found nowhere, the lookup yields
                // null and the binding has no converter.
                statusLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("DisplayStatus", converter: (IValueConverter)GetStaticResource("stringLengthToBool")));
                statusLayout.SetBinding(Element.AutomationIdProperty, "AID_Assignment_Status");

                var statusBackground = new SvgCachedImage
                {
                    Aspect = Aspect.AspectFit,
                    WidthRequest = 100,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Fill
                };
                // Proportional bounds (0, 0, 1, 1) together with AbsoluteLayoutFlags.All make the
                // image fill the whole badge. The label below uses the same bounds, so its text
                // draws over the image.
                AbsoluteLayout.SetLayoutBounds(statusBackground, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(statusBackground, AbsoluteLayoutFlags.All);
                statusBackground.SetBinding(CachedImage.SourceProperty, "CarrierStatusBackgroundIcon");
                statusLayout.Children.Add(statusBackground);

                var statusLabel = new Label
                {
                    Margin = new Thickness(5, 0, 12, 0),
                    FontFamily = (string)GetStaticResource("semiBoldRoboto"),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    HorizontalTextAlignment = TextAlignment.End,
                    AutomationId = "AID_Assignment_Status"
                };
                AbsoluteLayout.SetLayoutBounds(statusLabel, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(statusLabel, AbsoluteLayoutFlags.All);
                // A dynamic resource, unlike a static lookup, updates the label if the resource
                // value is replaced later.
                statusLabel.SetDynamicResource(Label.FontSizeProperty, "font12");
                statusLabel.SetBinding(Label.TextProperty, "TranslatedDisplayStatus");
                statusLabel.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");
                statusLayout.Children.Add(statusLabel);

                cardLayout.Children.Add(statusLayout);

                // Stop details row
                var detailsRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(10),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                // A 40 by 40 frame with corner radius 20, half its side, renders as a circle
                // holding the stop initial.
                var initialFrame = new ElevatedFrame
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    CornerRadius = 20,
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                initialFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryVariantColor");

                var initialLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                initialLabel.SetBinding(Label.TextProperty, "StopInitial");
                initialLabel.SetBinding(Element.AutomationIdProperty, "StopInitialAutomationId");
                initialLabel.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");
                initialLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                initialFrame.Content = initialLabel;
                detailsRow.Children.Add(initialFrame);

                // StartAndExpand takes the spare width of the row, which pushes the next icon to
                // the right edge.
                var nameLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(0, 0, 10, 0),
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var nameLabel = new Label
                {
                    FontFamily = (string)GetStaticResource("semiBoldRoboto"),
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                nameLabel.SetBinding(Label.TextProperty, "StopName");
                nameLabel.SetBinding(Element.AutomationIdProperty, "StopNameAutomationId");
                nameLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
                nameLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                nameLayout.Children.Add(nameLabel);

                var locationLabel = new Label
                {
                    FontFamily = (string)GetStaticResource("semiBoldRoboto"),
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                locationLabel.SetBinding(Label.TextProperty, "StopLocation");
                locationLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
                locationLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
                locationLabel.SetBinding(Element.AutomationIdProperty, "AID_stopCountry");
                nameLayout.Children.Add(locationLabel);

                detailsRow.Children.Add(nameLayout);

                var nextLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.End,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var nextIcon = new SvgCachedImage
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 20,
                    WidthRequest = 20
                };
                // The source is the constant ImageConstants.NextIcon_Blue, not the stop item, so
                // "." passes that constant through the imagetosvg converter. Every card therefore
                // shows the same icon.
                nextIcon.SetBinding(CachedImage.SourceProperty, new Binding(".", converter: (IValueConverter)GetStaticResource("imagetosvg"), source: ImageConstants.NextIcon_Blue));
                nextIcon.SetBinding(Element.AutomationIdProperty, "StopNextIconAutomationId");
                nextLayout.Children.Add(nextIcon);

                detailsRow.Children.Add(nextLayout);
                cardLayout.Children.Add(detailsRow);

                // Separator
                var separator = new BoxView
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                // Binding with a constant source sets the separator height to
                // AppConstants.BoxviewHeightRequest on every card.
                separator.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", source: AppConstants.BoxviewHeightRequest));
                separator.SetDynamicResource(BoxView.ColorProperty, "BackgroundColor");
                cardLayout.Children.Add(separator);

                stopCard.Content = cardLayout;
                return stopCard;
            }

            /// <summary>
            /// Resolves the way StaticResource does in XAML for this page: the page's own
            /// dictionary first, then the application's, and null when neither has the key. Callers
            /// cast the result directly.
            /// </summary>
            object GetStaticResource(string key)
            {
                // The page's Resources can be null when the page declares none, so it is checked
                // before the lookup.
                if (_page.Resources != null && _page.Resources.TryGetValue(key, out var value))
                    return value;
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                return null;
            }
        }
    }
}
