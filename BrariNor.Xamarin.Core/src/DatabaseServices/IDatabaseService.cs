using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;

namespace BrariNor.Xamarin.Core.DatabaseServices
{
    /// <summary>
    /// The app's local SQLite store.
    /// </summary>
    public interface IDatabaseService
    {
        Task<SQLiteAsyncConnection> GetDatabaseConnection();
        Task<bool> CreateTableAsync<TTable>() where TTable : new();
        Task<int> InsertAsync<TRow>(TRow row) where TRow : new();
        Task<int> InsertBulkAsync<TRow>(IList<TRow> rows) where TRow : new();
        Task<int> UpdateAsync<TRow>(TRow row) where TRow : new();
        Task<int> DeleteAsync<TRow>(TRow row) where TRow : new();
        Task<int> DeleteAllAsync<TRow>() where TRow : new();
        Task<IList<TRow>> GetAllAsync<TRow>() where TRow : new();
        /// <summary>
        /// The row with that primary key, or null when there is none.
        /// </summary>
        Task<TRow> GetAsync<TRow>(int id) where TRow : new();
        Task<bool> IsTableExists(string TableName);
        /// <summary>
        /// Deletes the store file left by earlier versions.
        /// </summary>
        void DeleteUnEncryptedDb();
    }
}
