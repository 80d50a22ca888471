/*
 * Lazily opens one SQLiteAsyncConnection on a file in the data folder and reuses it for every
 * call. Each method awaits that connection and passes straight through to the matching sqlite-net
 * call, returning its row count or rows.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Essentials;

namespace BrariNor.Xamarin.Core.DatabaseServices
{
    /// <summary>
    /// IDatabaseService over sqlite-net, in one file in the app's data folder.
    /// </summary>
    public class SqliteDatabaseService : IDatabaseService
    {
        private const string DatabaseName = "PribeNix.db3";
        private const string OldDatabaseName = "PribeNix.db";
        private SQLiteAsyncConnection _connection;

        public Task<SQLiteAsyncConnection> GetDatabaseConnection()
        {
            // Created on first use and cached, so all callers share a single connection for the
            // life of this service.
            if (_connection == null)
            {
                _connection = new SQLiteAsyncConnection(Path.Combine(FileSystem.AppDataDirectory, DatabaseName));
            }
            return Task.FromResult(_connection);
        }

        public async Task<bool> CreateTableAsync<TTable>() where TTable : new()
        {
            // The sqlite-net result is discarded; true only means the call completed.
            await (await GetDatabaseConnection()).CreateTableAsync<TTable>();
            return true;
        }

        public async Task<int> InsertAsync<TRow>(TRow row) where TRow : new()
        {
            return await (await GetDatabaseConnection()).InsertAsync(row);
        }

        public async Task<int> InsertBulkAsync<TRow>(IList<TRow> rows) where TRow : new()
        {
            return await (await GetDatabaseConnection()).InsertAllAsync(rows);
        }

        public async Task<int> UpdateAsync<TRow>(TRow row) where TRow : new()
        {
            return await (await GetDatabaseConnection()).UpdateAsync(row);
        }

        public async Task<int> DeleteAsync<TRow>(TRow row) where TRow : new()
        {
            return await (await GetDatabaseConnection()).DeleteAsync(row);
        }

        public async Task<int> DeleteAllAsync<TRow>() where TRow : new()
        {
            return await (await GetDatabaseConnection()).DeleteAllAsync<TRow>();
        }

        public async Task<IList<TRow>> GetAllAsync<TRow>() where TRow : new()
        {
            return await (await GetDatabaseConnection()).Table<TRow>().ToListAsync();
        }

        public async Task<TRow> GetAsync<TRow>(int id) where TRow : new()
        {
            return await (await GetDatabaseConnection()).FindAsync<TRow>(id);
        }

        public async Task<bool> IsTableExists(string TableName)
        {
            // The name is passed as a parameter and compared with SQLite's default binary
            // collation, so the match is case-sensitive; e.g. "Users" does not find a table named
            // "users".
            var count = await (await GetDatabaseConnection()).ExecuteScalarAsync<int>(
                "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = ?", TableName);
            return count > 0;
        }

        public void DeleteUnEncryptedDb()
        {
            // Only the file named by OldDatabaseName is removed; the file the connection opens has
            // a different name and is left alone.
            var path = Path.Combine(FileSystem.AppDataDirectory, OldDatabaseName);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
