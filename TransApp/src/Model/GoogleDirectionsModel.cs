using Newtonsoft.Json;

namespace TransApp.Model
{
    /// <summary>
    /// The road directions answer the route map draws: its status and the routes found, each with
    /// its encoded overview line.
    /// </summary>
    public class Welcome
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("routes")]
        public DirectionsRoute[] Routes { get; set; }
    }

    public class DirectionsRoute
    {
        [JsonProperty("overview_polyline")]
        public DirectionsPolyline OverviewPolyline { get; set; }
    }

    public class DirectionsPolyline
    {
        [JsonProperty("points")]
        public string Points { get; set; }
    }
}
