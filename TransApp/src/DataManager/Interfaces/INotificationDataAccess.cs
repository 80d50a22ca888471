/*
 * Notification calls: get a count for a date-time string, list all notifications, mark one read or
 * unread (readStatus defaults to true), and look up the status of an entity.
 */
using System.Net.Http;
using System.Threading.Tasks;
using TransApp.Model;

namespace TransApp.DataManager.Interfaces
{
    public interface INotificationDataAccess
    {
        Task<NotificationCountModel> GetNotificationCount(string dateTime);
        Task<NotificationModel> GetNotificationList();
        Task<HttpResponseMessage> UpdateNotificationReadStatus(string notificationId, string updatedDate, bool readStatus = true);
        Task<EntityStatusModel> GetNotificationEntityStatus(string entityType, string entityId);
    }
}
