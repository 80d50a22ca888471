using System.Collections.Generic;
using TransApp.Utility;

namespace TransApp.Model.Employee
{
    /// <summary>
    /// One page of an employee's execution or planned assignments.
    /// </summary>
    public class EmployeeLoadsModel
    {
        public int Count { get; set; }
        public int PageIndex { get; set; }
        public List<Assignment> Assignments { get; set; }
    }

    /// <summary>
    /// The status history of a load.
    /// </summary>
    public class LoadTrackDetailsModel
    {
        public string loadId { get; set; }
        public List<StatusList> statusList { get; set; }
    }

    /// <summary>
    /// The status history of each load of a trip.
    /// </summary>
    public class TripTrackDetailsModel
    {
        public List<LoadTrackDetailsModel> loadEvents { get; set; }
    }

    /// <summary>
    /// One status of a load: what happened, reported by which carrier, when.
    /// </summary>
    public class StatusList
    {
        public string status { get; set; }
        public string carrier { get; set; }
        public string updateDate { get; set; }
        public string ConvertedUpdateDate => Utils.ConvertDateTime(updateDate);
        public string AutomationIDStatus { get; set; }
        public string AutomationIDCarrier { get; set; }
        public string AutomationIDDate { get; set; }
    }

    /// <summary>
    /// The statuses of one load of a trip, grouped under its load id.
    /// </summary>
    public class TripsTrackListModel : List<StatusList>
    {
        public TripsTrackListModel(string loadId)
        {
            this.loadId = loadId;
        }

        public string loadId { get; }
    }
}
