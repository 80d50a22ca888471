using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DatabaseServices;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.DataManager.LocalDB.Tables;

namespace TransApp.DataManager.LocalDB
{
    /// <summary>
    /// Creates the app's local tables in the device database; the splash page builds one at
    /// start-up. Creating a table that exists already keeps its rows and adds missing columns.
    /// </summary>
    public class SQLiteDatabase
    {
        /// <param name="database">The app's database; by default the registered one.</param>
        public SQLiteDatabase(IDatabaseService database = null)
        {
            TablesCreated = CreateTables(database ?? IocHelper.Resolve<IDatabaseService>());
        }

        /// <summary>
        /// Completes once every table exists.
        /// </summary>
        public Task TablesCreated { get; }

        static async Task CreateTables(IDatabaseService database)
        {
            await database.CreateTableAsync<OfflineTransactionTable>();
            await database.CreateTableAsync<OndutyEntityTable>();
            await database.CreateTableAsync<TaskStatusTable>();
            await database.CreateTableAsync<ShipmentQuantitiesTable>();
            await database.CreateTableAsync<TelemetryTable>();
            await database.CreateTableAsync<AttachmentsTable>();
            await database.CreateTableAsync<UpcomingStopTable>();
            await database.CreateTableAsync<CurrentStopTable>();
            await database.CreateTableAsync<CompletedStopTable>();
            await database.CreateTableAsync<PendingStopTable>();
            await database.CreateTableAsync<SkippedStopTable>();
            await database.CreateTableAsync<UnprocessedStopTable>();
        }
    }
}
