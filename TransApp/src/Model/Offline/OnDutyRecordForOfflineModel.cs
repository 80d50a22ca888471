using TransApp.Model.OnDuty;

namespace TransApp.Model.Offline
{
    /// <summary>
    /// The on-duty record fetched before going offline.
    /// </summary>
    public class OnDutyRecordForOfflineModel
    {
        public OnDutyEntityModel OnDutyEntity { get; set; }
    }
}
