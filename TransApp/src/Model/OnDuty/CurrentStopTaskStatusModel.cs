namespace TransApp.Model.OnDuty
{
    /// <summary>
    /// Status of each step of a stop, as the stop task status call returns it.
    /// </summary>
    public class CurrentStopTaskStatusModel
    {
        public string Checkin { get; set; }
        public string StartPickup { get; set; }
        public string CompletePick { get; set; }
        public string StartDelivery { get; set; }
        public string CompleteDelivery { get; set; }
        public string Proofprocessing { get; set; }
        public string PodStatus { get; set; }
        public string Authentication { get; set; }
        public string Checkout { get; set; }
    }

    /// <summary>
    /// The answer to confirming the current stop: whether another stop follows.
    /// </summary>
    public class ConfirmCurrentStopModel
    {
        public bool HasUpcomingStop { get; set; }
    }
}
