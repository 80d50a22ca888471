/*
 * Flat JSON shape with id, text, entity status, timestamp and read flag, the same keys Message
 * uses but without its display helpers.
 */
using Newtonsoft.Json;

namespace TransApp.Model
{
    public class UpdateNotificationModel
    {
        [JsonProperty("entityStatus")]
        public string EntityStatus { get; set; }
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("readStatus")]
        public bool ReadStatus { get; set; }
        [JsonProperty("text")]
        public string Text { get; set; }
        [JsonProperty("timeStamp")]
        public string TimeStamp { get; set; }
    }
}
