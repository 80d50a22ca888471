/*
 * Deserialization target for a JSON object holding one count, kept as a string.
 */
using Newtonsoft.Json;

namespace TransApp.Model
{
    public class NotificationCountModel
    {
        [JsonProperty("count")]
        public string Count { get; set; }
    }
}
