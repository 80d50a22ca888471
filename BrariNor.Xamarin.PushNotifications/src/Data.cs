/*
 * Holds process-wide service instances for the notification code and seeds the notification action
 * categories table. Each service property creates its concrete implementation on first read and
 * returns that same instance afterwards, so all callers share one database, preferences, workflow,
 * hub client and network service. CreateTablesAsync goes through DatabaseService, so running it
 * also creates the database service if nothing has read it yet.
 */
using BrariNor.Xamarin.Core.DataPreferences;
using BrariNor.Xamarin.Core.Network;
using BrariNor.Xamarin.Database.Sqlite;
using BrariNor.Xamarin.PushNotifications.ClientApis;
using BrariNor.Xamarin.PushNotifications.Tables;
using BrariNor.Xamarin.PushNotifications.Workflow;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrariNor.Xamarin.PushNotifications
{
    public static class Data
    {
        private static IDatabaseService _databaseService;
        private static IPrefrencesService _prefrencesService;
        private static IPushNotificationWorkflow _pushNotificationWorkflow;
        private static IAzurePNHubClientApi _azurePNHubClientApi;
        private static INetworkService _networkService;

        /// <summary>
        /// Seeding runs only when CreateTableAsync returns true. Existing rows are deleted before
        /// the insert, so a repeated run does not stack new categories on top of old ones.
        /// </summary>
        public static async Task CreateTablesAsync()
        {
            if (await Data.DatabaseService?.CreateTableAsync<NotificationActionCategory>())
            {
                // Only a non-null, non-empty list leads to DeleteAllAsync, so an empty table skips
                // the delete call.
                var actionListInTable = await Data.DatabaseService?.GetAllAsync<NotificationActionCategory>();
                if (actionListInTable != null && actionListInTable.Count > 0)
                {
                    await Data.DatabaseService?.DeleteAllAsync<NotificationActionCategory>();
                }
                // The three categories differ by button count. OneButton has only a positive
                // action, TwoButton adds a negative one, and ThreeButton adds both negative and
                // cancel. The names and action labels are fixed strings.
                NotificationActionCategory notificationOneButtonActionCategory = new NotificationActionCategory() { Name = "OneButton", ActionPositive = "Positive" };
                NotificationActionCategory notificationTwoButtonActionCategory = new NotificationActionCategory() { Name = "TwoButton", ActionPositive = "Positive", ActionNegative = "Negative" };
                NotificationActionCategory notificationThreeButtonActionCategory = new NotificationActionCategory() { Name = "ThreeButton", ActionPositive = "Positive", ActionNegative = "Negative", ActionCancel = "Cancel" };
                await Data.DatabaseService?.InsertBulkAsync(new List<NotificationActionCategory>()
                {
                    notificationOneButtonActionCategory,notificationTwoButtonActionCategory,notificationThreeButtonActionCategory
                });
            }
        }
        /// <summary>
        /// Each service getter leaves its backing field null until the first read, which then
        /// constructs the default implementation. There is no setter, so these instances cannot be
        /// replaced from outside.
        /// </summary>
        public static IDatabaseService DatabaseService
        {
            get
            {
                if (_databaseService == null)
                {
                    _databaseService = new DatabaseService();
                }
                return _databaseService;
            }
        }

        public static IPrefrencesService PrefrencesService
        {
            get
            {
                if (_prefrencesService == null)
                {
                    _prefrencesService = new PrefrencesService();
                }
                return _prefrencesService;
            }
        }

        public static IPushNotificationWorkflow PushNotificationWorkflow
        {
            get
            {
                if (_pushNotificationWorkflow == null)
                {
                    _pushNotificationWorkflow = new PushNotificationWorkflow();
                }
                return _pushNotificationWorkflow;
            }
        }

        public static IAzurePNHubClientApi AzurePNHubClientApi
        {
            get
            {
                if (_azurePNHubClientApi == null)
                {
                    _azurePNHubClientApi = new AzurePNHubClientApi();
                }
                return _azurePNHubClientApi;
            }
        }

        public static INetworkService NetworkService
        {
            get
            {
                if (_networkService == null)
                {
                    _networkService = new NetworkService();
                }
                return _networkService;
            }
        }
    }
}
