/*
 * Implements this package's IDatabaseService by forwarding every call to a
 * Core.DatabaseServices.IDatabaseService taken from the IoC container, so callers of this assembly
 * get one place to reach the database. The Core service is fetched through the DBService property
 * on first use and then reused, and each method uses it. Dispose takes a connection from that same
 * service and closes it.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace BrariNor.Xamarin.Database.Sqlite
{
    public class DatabaseService : IDatabaseService, IDisposable
    {
        Core.DatabaseServices.IDatabaseService _dbService;
        /// <summary>
        /// Resolved on first access and cached in _dbService, so the container is asked at most
        /// once per instance; if it returns null, the next access asks again.
        /// </summary>
        public Core.DatabaseServices.IDatabaseService DBService
        {
            get
            {
                if (_dbService == null)
                {
                    _dbService = IocHelper.Resolve<Core.DatabaseServices.IDatabaseService>();
                }

                return _dbService;
            }
        }

        /// <summary>
        /// Each member awaits the Core method of the same name and returns its result, or lets its
        /// exception propagate, without change.
        /// </summary>
        public async Task<SQLiteAsyncConnection> GetDatabaseConnection()
        {
            return await DBService.GetDatabaseConnection();
        }

        public async Task<bool> IsTableExists(string TableName)
        {
            return await DBService.IsTableExists(TableName);
        }

        public async Task<bool> CreateTableAsync<TTable>() where TTable : new()
        {
            return await DBService.CreateTableAsync<TTable>();
        }

        public async Task<int> DeleteAsync<TRow>(TRow row) where TRow : new()
        {
            return await DBService.DeleteAsync<TRow>(row);
        }

        public async Task<IList<TRow>> GetAllAsync<TRow>() where TRow : new()
        {
            return await DBService.GetAllAsync<TRow>();
        }

        public async Task<TRow> GetAsync<TRow>(int id) where TRow : new()
        {
            return await DBService.GetAsync<TRow>(id);
        }

        public async Task<int> InsertAsync<TRow>(TRow row) where TRow : new()
        {

            return await DBService.InsertAsync<TRow>(row);
        }

        public async Task<int> UpdateAsync<TRow>(TRow row) where TRow : new()
        {

            return await DBService.UpdateAsync<TRow>(row);
        }

        /// <summary>
        /// Blocks the caller until the connection from the Core service is closed; running the
        /// async work inside Task.Run keeps its continuations off the caller's synchronization
        /// context while the thread waits.
        /// </summary>
        public void Dispose()
        {
            Task.Run(async () => await (await DBService.GetDatabaseConnection()).CloseAsync()).GetAwaiter().GetResult();
        }

        /// <summary>
        /// The int from the Core service is returned unchanged; what it counts is decided there.
        /// </summary>
        public async Task<int> InsertBulkAsync<TRow>(IList<TRow> rows) where TRow : new()
        {
            return await DBService.InsertBulkAsync<TRow>(rows);
        }

        public async Task<int> DeleteAllAsync<TRow>() where TRow : new()
        {
            return await DBService.DeleteAllAsync<TRow>();
        }

        public void DeleteUnEncryptedDb(string DbName)
        {
            DBService.DeleteUnEncryptedDb();
        }
    }
}
