/*
 * Lays out one search result as a rounded, elevated card with a bottom margin: the load or trip id
 * on top, then origin beside destination, then departure beside arrival. Every label binds through
 * an Entity property of the cell's binding context, so list items must expose Entity carrying
 * these text properties.
 */
using Xamarin.Forms;

namespace TransApp.Views.CustomControls
{
    /// <summary>
    /// Search result row for an assignment: load or trip id, origin and destination, departure and
    /// arrival.
    /// </summary>
    public class SearchItemsView : ViewCell
    {
        public SearchItemsView()
        {
            var loadId = new Label();
            loadId.SetBinding(Label.TextProperty, "Entity.LoadIDText");
            // The id label's automation id is bound from the entity, giving each result row its
            // own id.
            loadId.SetBinding(Element.AutomationIdProperty, "Entity.AID_AssignmentID");
            // StartAndExpand on the left label of each pair pushes the right label toward the end
            // of the row.
            var origin = new Label { HorizontalOptions = LayoutOptions.StartAndExpand };
            origin.SetBinding(Label.TextProperty, "Entity.OriginCityWithStopCount");
            var destination = new Label();
            destination.SetBinding(Label.TextProperty, "Entity.DestinationCityWithStopCount");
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
            // A dynamic resource, so the card colour follows later changes to the SurfaceColor
            // resource.
            card.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");
            View = card;
        }
    }
}
