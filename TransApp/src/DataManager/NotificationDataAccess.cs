/*
 * Every call checks App.IsConnected, catches any exception and reports it through the analytics
 * service, then returns null instead of throwing. The two reads share GetDataResponse, which
 * alerts the user when offline; the count and the read-state post keep their own try blocks, the
 * count because it stays silent offline and the post because it answers with the raw HTTP
 * response.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using TransApp.DataManager.Interfaces;
using TransApp.Model;

namespace TransApp.DataManager
{
    /// <summary>
    /// The user's notifications, their unread count and read state, and the state of the entity a
    /// notification is about. Null when offline or after a logged exception.
    /// </summary>
    public class NotificationDataAccess : INotificationDataAccess
    {
        private readonly IAnalyticsFactory _logWriter;

        public NotificationDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        /// <summary>
        /// Polled by the bell icon, so being offline raises no alert.
        /// </summary>
        public async Task<NotificationCountModel> GetNotificationCount(string dateTime)
        {
            try
            {
                if (App.IsConnected)
                {
                    // The date is URL-escaped, so spaces, colons or plus signs in a timestamp
                    // reach the query intact; a null date sends an empty value.
                    return await App.APIManager.GetDataObjectFromAPI<NotificationCountModel>(
                        Config.GetNotificationCount + "?dateTime=" + Uri.EscapeDataString(dateTime ?? string.Empty));
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }

        public async Task<NotificationModel> GetNotificationList()
        {
            return await GetDataResponse<NotificationModel>(Config.GetNotificationList);
        }

        public async Task<HttpResponseMessage> UpdateNotificationReadStatus(string notificationId, string updatedDate, bool readStatus = true)
        {
            try
            {
                if (App.IsConnected)
                {
                    // ReadStatus is sent as true unless the caller passes false.
                    var request = new UpdateNotificationModel { Id = notificationId, TimeStamp = updatedDate, ReadStatus = readStatus };
                    return await App.APIManager.PostDataObjectAndGetHTTPResnponseAsync(request, Config.UpdateNotificationStatus);
                }
                // After the alert the method falls through to return null, so callers must check
                // for null rather than only for a failed status code.
                App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }

        public async Task<EntityStatusModel> GetNotificationEntityStatus(string entityType, string entityId)
        {
            // entityType and entityId go into the query as given, without escaping.
            return await GetDataResponse<EntityStatusModel>(Config.GetEntityStatus + $"?entityType={entityType}&entityId={entityId}");
        }

        private async Task<T> GetDataResponse<T>(string url)
        {
            try
            {
                if (App.IsConnected)
                {
                    return await App.APIManager.GetDataObjectFromAPI<T>(url);
                }
                App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            // The models read here are classes, so default(T) is null; a caller cannot tell being
            // offline from a caught failure.
            return default(T);
        }
    }
}
