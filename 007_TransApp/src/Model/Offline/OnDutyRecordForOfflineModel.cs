namespace TransApp.Model.Offline
{
    /// <summary>
    /// The on-duty record fetched before going offline; no caller reads a member of it yet.
    /// </summary>
    public class OnDutyRecordForOfflineModel
    {
    }
}
