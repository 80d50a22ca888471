using System.Collections.ObjectModel;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Utility;

namespace TransApp.Model
{
    /// <summary>
    /// An activity code a driver can start (driving, break, ...).
    /// </summary>
    public class ActivityDataModel
    {
        public string ActivityCode { get; set; }
        public string ActivityDesc { get; set; }

        /// <summary>
        /// The activity's icon, named after the lowercased code.
        /// </summary>
        public string ImgResource => ImageConstants.IconPath + "." + ActivityCode?.ToLower() + ".svg";

        /// <summary>
        /// The label of the button that starts the activity.
        /// </summary>
        public string ActionButtonText => TransportResource.Rx("Start");
    }

    /// <summary>
    /// One entry of the driver's activity log.
    /// </summary>
    public class ActivityLogDataModel
    {
        public int Id { get; set; }
        public string ActivityCode { get; set; }
        public string ActivityDesc { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string ConvertedStartDate => Utils.ConvertDateTime(StartDate);
        public string ConvertedEndDate => Utils.ConvertDateTime(EndDate);
        public string StartDriverActivityId { get; set; }
        public string EndDriverActivityId { get; set; }
        public bool CanEditStartDate { get; set; }
        public bool CanEditEndDate { get; set; }
    }

    /// <summary>
    /// An activity recorded on the device while offline, kept in secure preferences until it is
    /// sent.
    /// </summary>
    public class ActivityLogLocalDataModel
    {
        public int Id { get; set; }
        public string ActivityCode { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string ReportedDate { get; set; }
        public string StartDriverActivityID { get; set; }
        public string EndDriverActivityId { get; set; }
        public bool CanEditStartDate { get; set; }
        public bool CanEditEndDate { get; set; }
        public bool IsEnded { get; set; }
        public string LoadId { get; set; }
        public string TripId { get; set; }
        public string StopId { get; set; }
    }

    public class DriverActivityModel
    {
        public ObservableCollection<ActivityDataModel> Data { get; set; }
    }

    public class DriverActivityLogModel
    {
        public ObservableCollection<ActivityLogDataModel> Data { get; set; }
    }

    public class CurrentDriverActivityModel
    {
        public ActivityLogDataModel Data { get; set; }
    }
}
