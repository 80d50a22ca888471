/*
 * Holds a device's push token registration, with Json.NET attributes mapping each property to the
 * camelCase key used when it is serialized.
 */
using Newtonsoft.Json;

namespace BrariNor.Xamarin.PushNotifications.ClientApis.Payloads.v1
{
    public class PNTokenRegisterRequestv1
    {
        [JsonProperty("customerKey")]
        public string CustomerKey { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        /// <summary>
        /// Serialized under the key "token", not under the property's own name.
        /// </summary>
        [JsonProperty("token")]
        public string PushNotificationDeviceToken { get; set; }

        [JsonProperty("tokenProvider")]
        public string PNTokenPropvider { get; set; }

        /// <summary>
        /// Serialized under "deviceId", while the device's display name goes under "deviceName"
        /// below.
        /// </summary>
        [JsonProperty("deviceId")]
        public string PNDeviceIdentifier { get; set; }

        [JsonProperty("deviceName")]
        public string DeviceName { get; set; }

        [JsonProperty("osVersion")]
        public string OSVersion { get; set; }

        [JsonProperty("productId")]
        public string ProductId { get; set; }

        [JsonProperty("buildNumber")]
        public string BuildNumber { get; set; }

        [JsonProperty("packageName")]
        public string PackageName { get; set; }

        /// <summary>
        /// Starts as true, so it is sent as true unless the caller sets it to false.
        /// </summary>
        [JsonProperty("isNewUser")]
        public bool IsNewUser { get; set; } = true;
    }
}
