/*
 * Defines a page that takes its view model as the binding context, hides navigation back controls
 * and builds a card template for tender items. Each card binds to values under the item's Entity.
 * Tapping a card runs the page view model's LoadTapped command and passes it the tapped item.
 */
using TransApp.Base;
using TransApp.ViewModels.EmployeePersona;
using TransApp.Views.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeMonthlyTendersPage : BaseContentPage
    {
        private EmployeeMonthlyTendersPage employeeMonthlyTenders;
        private BorderlessPicker MonthPicker;
        private BorderlessPicker YearPicker;
        private Grid listView;

        public EmployeeMonthlyTendersPage(EmployeeMonthlyTendersViewModel viewModel)
        {
            // Loads the XAML first, so the page's Resources hold the named styles that the
            // template looks up by key.
            InitializeComponent();
            // Hides the navigation bar's back arrow and also sets the base page's own back-button
            // flag.
            NavigationPage.SetHasBackButton(this, false);
            IsBackButtonDisabled = true;
            BindingContext = viewModel;
        }

        /// <summary>
        /// Tender card: load id, origin to destination, departure and arrival; a tap opens the load.
        /// </summary>
        private DataTemplate CreateTenderTemplate()
        {
            // The factory runs once for each cell created, so every cell gets its own labels,
            // frame and tap recognizer.
            return new DataTemplate(() =>
            {
                // The Resources indexer throws when a key is missing, so each style name must
                // exist in the page's resources.
                var loadId = new Label { Style = (Style)Resources["LoadIDLabelStyle"] };
                loadId.SetBinding(Label.TextProperty, "Entity.LoadIDText");
                var origin = new Label { Style = (Style)Resources["FromAndToCityLabelStyle"] };
                origin.SetBinding(Label.TextProperty, "Entity.OriginCityWithStopCount");
                var destination = new Label { Style = (Style)Resources["FromAndToCityLabelStyle"] };
                destination.SetBinding(Label.TextProperty, "Entity.DestinationCityWithStopCount");
                // StartAndExpand lets the departure label take the spare width, which pushes the
                // arrival label to the end of the row.
                var departure = new Label { HorizontalOptions = LayoutOptions.StartAndExpand };
                departure.SetBinding(Label.TextProperty, "Entity.ConvertedDepartureDate");
                var arrival = new Label();
                arrival.SetBinding(Label.TextProperty, "Entity.ConvertedArrivalDate");

                var card = new ElevatedFrame
                {
                    CornerRadius = 10f,
                    Margin = new Thickness(0, 0, 0, 10),
                    Content = new StackLayout
                    {
                        Children =
                        {
                            loadId,
                            new StackLayout { Orientation = StackOrientation.Horizontal, Children = { origin, destination } },
                            new StackLayout { Orientation = StackOrientation.Horizontal, Children = { departure, arrival } }
                        }
                    }
                };
                // Bound as a dynamic resource, so the card background follows any later change to
                // SurfaceColor.
                card.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");
                card.SetBinding(AutomationIdProperty, "Entity.CardAutomationId");
                var tap = new TapGestureRecognizer();
                // The cell's binding context is the item, so the source is set to the page to
                // reach the view model's command.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LoadTapped", source: this));
                // "." binds the whole item as the parameter, not just its Entity.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                card.GestureRecognizers.Add(tap);
                return new ViewCell { View = card };
            });
        }
    }
}
