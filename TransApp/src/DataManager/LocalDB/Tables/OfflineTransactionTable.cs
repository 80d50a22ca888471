/*
 * Maps the sqlite-net classes that shape the local database: each [Table] attribute fixes a table
 * name, and public properties become columns. The tables hold stored API calls, on-duty entities,
 * shipment quantities, per-stop task status and location fixes, plus four stop tables built on one
 * base class.
 */
using SQLite;
using TransApp.Base.Enums;

namespace TransApp.DataManager.LocalDB.Tables
{
    [Table("OfflineTransactionTable")]
    public class OfflineTransactionTable
    {
        /// <summary>
        /// SQLite assigns Id on insert, so a new row can leave it at 0.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Holds an API call as data: the JSON-serialized body, the target URL and the
        /// APIMethodType, which sqlite-net stores as the enum's integer value.
        /// </summary>
        public string JsonDataObject { get; set; }
        public string ApiUrl { get; set; }
        public APIMethodType MethodType { get; set; }
    }

    [Table("OndutyEntityTable")]
    public class OndutyEntityTable
    {

        /// <summary>
        /// The key allows at most one row per EntityID.
        /// </summary>
        [PrimaryKey]
        public string EntityID { get; set; }
        public string ActiveDriverCD { get; set; }
        public string AllDrivers { get; set; }
        public string EntityType { get; set; }
        public string ParentEntityID { get; set; }
        public string ParentEntityType { get; set; }
        public string DrivingMode { get; set; }
        public string TotalDutyStops { get; set; }

    }
    /// <summary>
    /// Pending, skipped, unprocessed and upcoming stops each get their own table, with identical
    /// columns inherited from GenericStopTaskStatusTable.
    /// </summary>
    [Table("PendingStopTable")]
    public class PendingStopTable : GenericStopTaskStatusTable
    {

    }

    [Table("ShipmentQuantitiesTable")]
    public class ShipmentQuantitiesTable
    {

        /// <summary>
        /// The table is keyed by shipment, so StopId may repeat across rows. Quantities are
        /// strings, so the reader must parse them.
        /// </summary>
        [PrimaryKey]
        public string ShipmentId { get; set; }

        public string ReceivedPallets { get; set; }

        public string ReceivedPieces { get; set; }

        public string ReceivedWeight { get; set; }

        public string PodExceptionCode { get; set; }

        public string PodExceptionCodeDesc { get; set; }

        public string StopId { get; set; }

        public string ReferenceNumbers { get; set; }
        public string Notes { get; set; }
    }

    [Table("SkippedStopTable")]
    public class SkippedStopTable : GenericStopTaskStatusTable
    {
    }

    [Table("TaskStatusTable")]
    public class TaskStatusTable
    {
        /// <summary>
        /// Holds one status row per integer StopID, with each step kept as a string.
        /// </summary>
        [PrimaryKey]
        public int StopID { get; set; }
        public string EntityID { get; set; }
        public string CompleteDrop { get; set; }
        public string CheckIn { get; set; }
        public string ProofProcessing { get; set; }
        public string PodStatus { get; set; }
        public string CheckOut { get; set; }
        public string StartPickup { get; set; }
        public string CompletePickup { get; set; }
        public string StartDelivery { get; set; }
        public string Authentication { get; set; }
    }

    [Table("TelemetryTable")]
    public class TelemetryTable
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// The timestamp text is the key, so two fixes with identical timestamps cannot both be
        /// stored.
        /// </summary>
        [PrimaryKey]
        public string Timestamp { get; set; }
    }
    
    [Table("UnprocessedStopTable")]
    public class UnprocessedStopTable : GenericStopTaskStatusTable
    {
    }

    [Table("UpcomingStopTable")]
    public class UpcomingStopTable : GenericStopTaskStatusTable
    {
    }
}
