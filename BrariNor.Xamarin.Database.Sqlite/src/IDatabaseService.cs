/*
 * Declares the database operations that DatabaseService provides and that SQLite.Initialize
 * registers; generic members need types with a parameterless constructor, as sqlite-net requires
 * for mapping rows.
 */
using SQLite;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrariNor.Xamarin.Database.Sqlite
{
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
        Task<TRow> GetAsync<TRow>(int id) where TRow : new();
        /// <summary>
        /// Checks a table by its name as a string rather than by a generic row type.
        /// </summary>
        Task<bool> IsTableExists(string TableName);
        void DeleteUnEncryptedDb(string DbName);
    }
}
