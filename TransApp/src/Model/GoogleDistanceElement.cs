using Newtonsoft.Json;

namespace TransApp.Model
{
    /// <summary>
    /// One origin-destination cell of the distance lookup response.
    /// </summary>
    public class Element
    {
        [JsonProperty("distance")]
        public ElementValue Distance { get; set; }

        [JsonProperty("duration")]
        public ElementValue Duration { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }

    /// <summary>
    /// A distance (metres) or duration (seconds) with its display text.
    /// </summary>
    public class ElementValue
    {
        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("value")]
        public long Value { get; set; }
    }
}
