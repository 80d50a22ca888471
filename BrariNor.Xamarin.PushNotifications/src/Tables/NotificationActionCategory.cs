using SQLite;

namespace BrariNor.Xamarin.PushNotifications.Tables
{
    /// <summary>
    /// A set of notification buttons, stored in SQLite; an empty action has no button.
    /// </summary>
    public class NotificationActionCategory
    {
        [PrimaryKey]
        public string Name { get; set; }
        public string ActionPositive { get; set; }
        public string ActionNegative { get; set; }
        public string ActionCancel { get; set; }
    }
}
