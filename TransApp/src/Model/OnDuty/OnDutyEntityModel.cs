namespace TransApp.Model.OnDuty
{
    /// <summary>
    /// The driver's on-duty state: the load or trip on duty, whether this driver is the active
    /// one, and the current or upcoming stop.
    /// </summary>
    public class OnDutyEntityModel
    {
        public bool HasOnDutyLoad { get; set; }
        public string EntityID { get; set; }
        public string EntityType { get; set; }
        public bool ActiveDriver { get; set; }
        public bool IsTeamDriver { get; set; }
        public bool IsRelayDriver { get; set; }
        public bool HasUpcomingStop { get; set; }
        public OnDutyEntityStop UpcomingStop { get; set; }
        public bool HasCurrentStop { get; set; }
        public OnDutyEntityStop CurrentStop { get; set; }
        public bool HasRelatedRelayAssignments { get; set; }
        public object RelatedRelayAssignments { get; set; }
    }

    /// <summary>
    /// A stop of the on-duty entity; for the current stop, TaskStatus says which step is pending.
    /// </summary>
    public class OnDutyEntityStop
    {
        public string StopID { get; set; }
        public TaskStatus TaskStatus { get; set; }
    }

    /// <summary>
    /// Status ("Pending", "Completed", ...) of each step of the current stop.
    /// </summary>
    public class TaskStatus
    {
        public string CheckIn { get; set; }
        public string StartPickup { get; set; }
        public string CompletePick { get; set; }
        public string StartDelivery { get; set; }
        public string CompleteDrop { get; set; }
        public string ProofProcessing { get; set; }
        public string PodStatus { get; set; }
        public string Authentication { get; set; }
        public string CheckOut { get; set; }
    }
}
