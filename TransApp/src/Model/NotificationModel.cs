/*
 * Holds two message lists read from JSON: alerts through a plain property, notifications through a
 * bindable one.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TransApp.Model
{
    public class NotificationModel : BindableBase
    {
        [JsonProperty("alerts")]
        public IList<Message> Alerts { get; set; }

        /// <summary>
        /// Newtonsoft honours JsonProperty on a private field, so deserialization fills
        /// _notifications directly without running the setter; later assignments to Notifications
        /// go through SetProperty.
        /// </summary>
        [JsonProperty("notifications")]
        IList<Message> _notifications;
        public IList<Message> Notifications
        {
            get { return _notifications; }
            set { SetProperty(ref _notifications, value); }
        }

    }
}
