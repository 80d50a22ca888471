/*
 * Deserialization target for one message or alert item, with display helpers computed on read.
 * DisplayDateTime turns the raw TimeStamp into relative or absolute text, ItemBackground
 * highlights unread items, and IconSource is left for callers to fill.
 */
using Newtonsoft.Json;
using TransApp.Utility;
using Xamarin.Forms;

namespace TransApp.Model
{
    public class Message
    {
        [JsonProperty("id")]
        public string Id
        {
            get; set;
        }

        [JsonProperty("text")]
        public string Text
        {
            get; set;
        }

        [JsonProperty("entityStatus")]
        public string EntityStatus
        {
            get; set;
        }

        [JsonProperty("timeStamp")]
        public string TimeStamp
        {
            get; set;
        }

        [JsonProperty("readStatus")]
        public bool ReadStatus
        {
            get; set;
        }

        [JsonProperty("entityType")]
        public string EntityType
        {
            get; set;
        }

        [JsonProperty("entityId")]
        public string EntityId
        {
            get; set;
        }

        [JsonProperty("title")]
        public string Title
        {
            get; set;
        }

        [JsonProperty("userId")]
        public string UserId
        {
            get; set;
        }

        [JsonProperty("category")]
        public string Category
        {
            get; set;
        }

        [JsonProperty("isAlert")]
        public bool IsAlert
        {
            get; set;
        }

        [JsonIgnore]
        public string DisplayDateTime
        {
            get
            {
                // A null, empty or whitespace TimeStamp returns null rather than an empty string.
                if (!string.IsNullOrWhiteSpace(TimeStamp))
                {
                    string receivedDateTime = Utils.ConvertDateTime(TimeStamp);
                    // The converted text is parsed back with Convert.ToDateTime under the current
                    // culture, so Utils.ConvertDateTime must produce a string that culture can
                    // read; otherwise a FormatException escapes the getter.
                    string diffDateTime = Utils.GetDateTimeSince(System.Convert.ToDateTime(receivedDateTime));
                    // When GetDateTimeSince gives nothing usable, the absolute converted time is
                    // shown instead.
                    if (string.IsNullOrWhiteSpace(diffDateTime))
                    {
                        return receivedDateTime;
                    }
                    else
                    {
                        return diffDateTime;
                    }
                }
                return null;
            }
        }

        [JsonIgnore]
        public Color ItemBackground
        {
            get
            {
                // Unread items get AliceBlue and read ones a transparent background.
                if (!ReadStatus)
                {
                    return Color.AliceBlue;
                }
                else
                {
                    return Color.Transparent;
                }
            }
        }

        /// <summary>
        /// Not read from JSON; it stays null until a caller assigns it.
        /// </summary>
        [JsonIgnore]
        public string IconSource
        {
            get; set;
        }
    }
}
