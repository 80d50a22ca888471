using SQLite;

namespace TransApp.DataManager.LocalDB.Tables
{
    /// <summary>
    /// Columns shared by the offline stop tables (upcoming, current, completed, pending, skipped,
    /// unprocessed): a stop moves from one table to the next as the driver works it.
    /// </summary>
    public class GenericStopTaskStatusTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string EntityID { get; set; }
        public string StopID { get; set; }
        public int StopSeq { get; set; }
        public string StopStatus { get; set; }
        /// <summary>
        /// The StopStatus enum name of the table the row was written to (Current, Completed, ...).
        /// </summary>
        public string OnDutyState { get; set; }
    }
}
