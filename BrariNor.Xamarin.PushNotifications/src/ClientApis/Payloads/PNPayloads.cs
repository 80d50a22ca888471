using System.Collections.Generic;
using Newtonsoft.Json;

namespace BrariNor.Xamarin.PushNotifications.ClientApis.Payloads
{
    /// <summary>
    /// When a message was received or read, in Unix milliseconds.
    /// </summary>
    public class PNMessageInfoPayload
    {
        [JsonProperty("messageId")]
        public string MessageId { get; set; }

        [JsonProperty("time")]
        public long Time { get; set; }
    }

    /// <summary>
    /// The topics a user receives notifications for.
    /// </summary>
    public class PNTopicSubscriptionRequestPayload
    {
        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("topics")]
        public List<string> Topics { get; set; }
    }
}
