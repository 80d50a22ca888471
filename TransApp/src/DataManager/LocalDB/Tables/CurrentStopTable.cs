using SQLite;

namespace TransApp.DataManager.LocalDB.Tables
{
    /// <summary>
    /// The stop the driver has arrived at while offline.
    /// </summary>
    [Table("CurrentStopTable")]
    public class CurrentStopTable : GenericStopTaskStatusTable
    {
    }
}
