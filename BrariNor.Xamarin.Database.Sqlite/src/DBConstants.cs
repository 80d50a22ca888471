/*
 * Holds the internal SQLite database file names, the current one and an older one.
 */
namespace BrariNor.Xamarin.Database.Sqlite
{
    public static class DBConstants
    {
        internal const string DatabaseName = "PribeNix.db3";
        internal const string OldDatabaseName = "PribeNix.db";
    }
}
