using SQLite;

namespace TransApp.DataManager.LocalDB.Tables
{
    /// <summary>
    /// Stops confirmed while offline.
    /// </summary>
    [Table("CompletedStopTable")]
    public class CompletedStopTable : GenericStopTaskStatusTable
    {
    }
}
