using System;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Models;
using TransApp.ViewModels;
using TransApp.Views.CustomControls;
using TransApp.Views.Popups;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Stop = TransApp.Models.Stop;
using PickupType = TransApp.Shared.Models.PickupType;
using CarrierStatusType = TransApp.Shared.Models.CarrierStatusType;
using Rg.Plugins.Popup.Services;
using TransApp.Views.ErrorPages;
using Shipment = TransApp.Models.Shipment;
using System.Linq;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeLoadDetailsPage : BaseContentPage
    {
        EmployeeLoadDetailsViewModel _employeeloaddetailsviewmodel;

        public EmployeeLoadDetailsPage()
        {
            InitializeComponent();
            // The view model is taken from the BindingContext that InitializeComponent sets up, so
            // this line must run after it. If the context is not an EmployeeLoadDetailsViewModel,
            // the cast throws here in the constructor.
            _employeeloaddetailsviewmodel = (EmployeeLoadDetailsViewModel)BindingContext;
            On<iOS>().SetUseSafeArea(true);

            // On tablets the frame width is capped so the card does not stretch across the whole
            // screen.
            if (Utilities.IsTablet)
                frm.WidthRequest = AppConstants.FrameMaxWidth;
        }

        async void Image_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // Count() - 1 >= 0 holds exactly when the list has at least one stop. It keeps Max
                // from throwing on an empty sequence.
                if (TransApp.Services.ConnectionTypeService.Current<Stop>.List.Count() - 1 >= 0)
                {
                    // The last stop is the highest Sequence, not the last list element. Stepping
                    // stops there, so a tap on the final stop leaves the selection unchanged.
                    var lastStop = TransApp.Services.ConnectionTypeService.Current<Stop>.List.Max(s => s.Sequence);
                    // SelectedStop is read without a null check. A null selection throws here and
                    // the catch hides it.
                    if (_employeeloaddetailsviewmodel.SelectedStop.Sequence < lastStop)
                    {
                        // The stop is matched by Sequence, not by reference, so SelectedStop may
                        // be a different instance from the list item. If several stops share a
                        // Sequence, the first one in list order is used. If none matches,
                        // FirstOrDefault yields null, IndexOf returns -1 and the step lands on
                        // element 0.
                        var indexOfStop = TransApp.Services.ConnectionTypeService.Current<Stop>.List.IndexOf(TransApp.Services.ConnectionTypeService.Current<Stop>.List.Where(element => element.Sequence == _employeeloaddetailsviewmodel.SelectedStop.Sequence).FirstOrDefault());
                        // Stepping by list position assumes the list is ordered by Sequence. The
                        // guard above only checks the maximum Sequence, so an unsorted list can
                        // move to a stop that is not the next Sequence, or index past the end. An
                        // out-of-range index throws and the catch below swallows it, so the tap
                        // does nothing.
                        _employeeloaddetailsviewmodel.SelectedStop = TransApp.Services.ConnectionTypeService.Current<Stop>.List[indexOfStop + 1];
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        async void playButtonTap(object sender, EventArgs args)
        {
            try
            {
                // When every pickup and delivery is unloaded, the tap does nothing at all: there
                // is no save and no navigation.
                if (!_employeeloaddetailsviewmodel.IsPickupDeliveryAllUnloaded)
                {
                    // Progress is saved before either navigation, so the popup or the stop list
                    // opens on saved state whichever branch runs.
                    _employeeloaddetailsviewmodel.SaveData();
                    // Only these three carrier statuses open the stop actions popup. Every other
                    // status goes to the stop list instead.
                    if (_employeeloaddetailsviewmodel.SelectedLoad.CarrierStatus == TransApp.Shared.Models.CarrierStatusType.InProgress ||
                    _employeeloaddetailsviewmodel.SelectedLoad.CarrierStatus == CarrierStatusType.InRoute_FromHub ||
                    _employeeloaddetailsviewmodel.SelectedLoad.CarrierStatus == CarrierStatusType.InRoute_FromYard_Deliver)
                    {
                        // The popup shares this page's view model as its BindingContext, so any
                        // changes it makes show up on this page without copying. Its title is
                        // PlayButtonText followed by a space and AddStopText.
                        StopMenuOptionsPopup staticdetailspopup = new StopMenuOptionsPopup(_employeeloaddetailsviewmodel.PlayButtonText + " " + AppConstants.AddStopText, _employeeloaddetailsviewmodel.IsPickupDeliveryAllUnloaded, _employeeloaddetailsviewmodel.SelectedLoad)
                        { BindingContext = _employeeloaddetailsviewmodel };
                        await PopupNavigation.Instance.PushAsync(staticdetailspopup);
                    }
                    else
                    {
                        // IsPickupDeliveryAllUnloaded is always false on this path, because of the
                        // check above.
                        EmployeeStopListPage employeeStopListPage = new EmployeeStopListPage(_employeeloaddetailsviewmodel.IsPickupDeliveryAllUnloaded);
                        await Shell.Current.Navigation.PushAsync(employeeStopListPage);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// This builds the stop card view in code. It reads static resources from the owning page
        /// first and then from the application.
        /// </summary>
        private sealed class StopCardTemplate
        {
            readonly EmployeeLoadDetailsPage _page;

            internal StopCardTemplate(EmployeeLoadDetailsPage page)
            {
                _page = page;
            }

            internal object LoadDataTemplate()
            {
                var stopCard = new ContentView();

                var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The command comes from the page's BindingContext, not the item's, because the
                // card's own BindingContext is the stop. The tapped stop is passed in as the
                // parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.IOnStopItemClicked", source: _page));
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
                // The badge is shown or hidden by the length of DisplayStatus through a converter.
                // If the converter resource is missing, the cast yields null and the binding uses
                // no converter.
                statusLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("DisplayStatus", converter: (IValueConverter)GetStaticResource("stringLengthToBool")));
                statusLayout.SetBinding(Element.AutomationIdProperty, "AID_Assignment_Status");

                var statusBackground = new SvgCachedImage
                {
                    Aspect = Aspect.AspectFit,
                    WidthRequest = 100,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Fill
                };
                // With AbsoluteLayoutFlags.All, the bounds 0,0,1,1 are proportional, so the
                // background image fills the whole badge. The label below uses the same bounds to
                // sit on top of it.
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
                // The label is added after the background image, so it is drawn above it.
                AbsoluteLayout.SetLayoutBounds(statusLabel, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(statusLabel, AbsoluteLayoutFlags.All);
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
                // The binding source is a constant icon, not the stop. The "." path hands that
                // constant to the converter, which turns it into an SVG source.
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
                // The separator height is bound to a constant in the same way, so it does not
                // depend on the stop.
                separator.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", source: AppConstants.BoxviewHeightRequest));
                separator.SetDynamicResource(BoxView.ColorProperty, "BackgroundColor");
                cardLayout.Children.Add(separator);

                stopCard.Content = cardLayout;
                return stopCard;
            }

            /// <summary>
            /// Page resources win over application resources that use the same key. A missing key
            /// returns null instead of throwing, so the casts at the call sites give null fonts or
            /// converters.
            /// </summary>
            object GetStaticResource(string key)
            {
                if (_page.Resources != null && _page.Resources.TryGetValue(key, out var value))
                    return value;
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                return null;
            }
        }
    }
}
