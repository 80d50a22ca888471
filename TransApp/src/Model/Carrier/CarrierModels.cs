using System.Collections.Generic;

namespace TransApp.Model.Carrier
{
    /// <summary>
    /// One page of tendered or accepted assignments.
    /// </summary>
    public class TenderModel
    {
        public int Count { get; set; }
        public List<Assignment> Assignments { get; set; }
    }

    /// <summary>
    /// Accepts or declines one tendered load or trip.
    /// </summary>
    public class AcceptDeclineModel
    {
        public string EntityID { get; set; }
        public string EntityType { get; set; }
        public string TractorNumber { get; set; }
        public string Comments { get; set; }
        public string ReasonCodes { get; set; }
    }

    /// <summary>
    /// The freight charges of a load.
    /// </summary>
    public class TenderedModel
    {
        public string LoadId { get; set; }
        public ItemModel Gross { get; set; }
        public ItemModel Surcharge { get; set; }
        public ItemModel Adjustment { get; set; }
        public ItemModel Net { get; set; }
        public ItemModel Total { get; set; }

        /// <summary>
        /// One name/value row per charge line.
        /// </summary>
        public List<ItemModel> Charges { get; set; }
    }

    /// <summary>
    /// Task status of a stop for carriers and employees.
    /// </summary>
    public class CarrierCurrentStopTaskStatusModel
    {
        public CarrierStopTaskStatus Data { get; set; }
    }

    public class CarrierStopTaskStatus
    {
        public string StopType { get; set; }
        public string TmuStatus { get; set; }
        public List<CarrierTaskStatus> TaskStatus { get; set; }
    }

    /// <summary>
    /// One step of a stop (a CarrierStopDetailsTaskType name) and whether it is done.
    /// </summary>
    public class CarrierTaskStatus
    {
        public string TaskName { get; set; }
        public bool IsComplete { get; set; }
    }
}
