/*
 * String constants for notification endpoints, storage keys and the messaging key. BASE_URL is
 * read from the core Constants class on each access.
 */
using BrariNor.Xamarin.Core;

namespace BrariNor.Xamarin.PushNotifications
{
    public static class PNConstants
    {
        public const string LOG_TAG = "PN";
        /// <summary>
        /// Relative endpoint paths. PN_REGISTER has the same value as PN_TOKEN_END_URL, and the
        /// paths that end in a slash take a value appended after them.
        /// </summary>
        public const string PN_TOKEN_END_URL = "notifications/register";
        public const string PNMESSAGE_RECEIVEDTIME = "notification/pnreceived/";
        public const string PNMESSAGE_READTIME = "notification/pnread/";
        public const string PNTOPIC_SETTINGS = "notification/setting/";
       
        //SecureStorage keys
        public const string PN_TOKEN_STORAGE_KEY = "PN_TOKEN_SECURE_STORAGE_KEY";
        public const string PN_TOKEN_PROVIDER_STORAGE_KEY = "PN_TOKEN__PROVIDER_SECURE_STORAGE_KEY";
        public const string CUSTOMER_KEY_STORAGE_KEY = "CustomerKey";
        public const string ISAUTHENTICATED_KEY = "ISAUTHENTICATED_KEY";
        public const string CURRENT_USERNAME_KEY = "USERNAME_STORAGE_KEY";
        /// <summary>
        /// Must match the literal that NonStaticInitializer subscribes to.
        /// </summary>
        public const string AUTHENTICATION_CHANGED_MESSAGING_KEY = "AUTHENTICATION_CHANGED_MESSAGING_KEY";

        public static string BASE_URL => Constants.BASE_URL;
        public const string API_BASE_URL = "API_BASE_URL";

        public const string CUSTOMER_KEY = "CUSTOMER_KEY";
        
        public const string PN_REGISTER = "notifications/register";

        public const string PN_DELIVERED_AT = "deliver";
        
        public const string PN_READ_AT = "read";
    }
}
