namespace BrariNor.Xamarin.PushNotifications.Workflow
{
    /// <summary>
    /// Payload key names.
    /// </summary>
    public static class PushNotificationConstants
    {
        /// <summary>
        /// Push Notification GCM
        /// </summary>
        public const string ANDROID_PUSH_NOTIFICATION_PROVIDER = "gcm";

        /// <summary>
        /// Push notification APNS
        /// </summary>
        public const string IOS_PUSH_NOTIFICATION_PROVIDER = "apns";

        /// <summary>
        /// Messaging key
        /// </summary>
        public const string NOTIFICATION_MESSAGING_KEY = "NOTIFICATION_MESSAGING_KEY";

        /// <summary>
        /// Title
        /// </summary>
        public const string TITLE = "title";

        /// <summary>
        /// Subtitle
        /// </summary>
        public const string SUBTITLE = "subtitle";

        /// <summary>
        /// Text
        /// </summary>
        public const string TEXT = "text";

        /// <summary>
        /// Small icon
        /// </summary>
        public const string ICON_SMALL = "icon_small";

        /// <summary>
        /// Large icon.
        /// </summary>
        public const string ICON_LARGE = "icon_large";

        /// <summary>
        /// Image uri.
        /// </summary>
        public const string IMAGE_URI = "image_uri";

        /// <summary>
        /// Icon color
        /// </summary>
        public const string ICON_COLOR = "icon_color";

        /// <summary>
        /// Background color key
        /// </summary>
        public const string COLOR_BACKGROUND = "color_background";

        /// <summary>
        /// Notification style key
        /// </summary>
        public const string NOTIFICATION_STYLE = "style";

        /// <summary>
        /// flag to indicate the message for auditing
        /// </summary>
        public const string IS_AUDITABLE = "canAudit";

        /// <summary>
        /// Customer key
        /// </summary>
        public const string CUSTOMER_KEY = "customerKey";

        /// <summary>
        /// user id
        /// </summary>
        public const string USER_ID = "userId";

        /// <summary>
        /// Mesage id
        /// </summary>
        public const string MESSAGE_ID = "messageId";

        /// <summary>
        /// Big text
        /// </summary>
        public const string BIG_TEXT = "bigtext";

        /// <summary>
        /// Big picture
        /// </summary>
        public const string BIG_PICTURE = "bigpicture";

        /// <summary>
        /// Positive action
        /// </summary>
        public const string ACTION_P = "actionp";

        /// <summary>
        /// Negative action
        /// </summary>
        public const string ACTION_N = "actionn";

        /// <summary>
        /// Cancel action
        /// </summary>
        public const string ACTION_C = "actionc";

        /// <summary>
        /// Category
        /// </summary>
        public const string CATEGORY = "category";

        /// <summary> 
        /// Push notification channel
        /// </summary>
        public const string CHANNEL_ID = "BrariNor_PUSH_CHANNEL";

        /// <summary>
        /// Push notification channel
        /// </summary>
        public const string CHANNEL_NAME = "Brarinor push channel";

        /// <summary>
        /// Push notification channel describing channel description
        /// </summary>
        public const string CHANNEL_DESC = "Brarinor push notification channel";

        /// <summary>
        /// Intent action for incoming pushes. The receiver's intent filter must use this exact
        /// string or the broadcast is never delivered.
        /// </summary>
        public const string PUSH_RECEIVER_INTENT_ACTION = "com.peldavik.mobility.receiver.pushreciever";

        /// <summary>
        /// Intent action for the positive action button, paired with the "actionp" payload key.
        /// </summary>
        public const string PUSH_RECEIVER_INTENT_ACTIONP = "com.peldavik.mobility.receiver.actionp";

        /// <summary>
        /// Intent action for the negative action button, paired with the "actionn" payload key.
        /// </summary>
        public const string PUSH_RECEIVER_INTENT_ACTIONN = "com.peldavik.mobility.receiver.actionn";

        /// <summary>
        /// Intent action for the cancel action button, paired with the "actionc" payload key.
        /// </summary>
        public const string PUSH_RECEIVER_INTENT_ACTIONC = "com.peldavik.mobility.receiver.actionc";

        /// <summary>
        /// Extra key under which the notification intent travels between components. The sender and
        /// the receiver must agree on this value.
        /// </summary>
        public const string NOTIFICATION_INTENT = "notificationIntent";

        /// <summary>
        /// Extra key for the notification icon resource id. Changing this string breaks lookups
        /// that use the old key.
        /// </summary>
        public const string NOTIFICATION_ICON_ID = "notificationIconId";
    }
}
