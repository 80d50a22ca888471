/*
 * Holds the upcoming stop exactly as the call returns it, with every field text except IsLastStop.
 * The other part of this partial class adds the stop's DockCommitment object.
 */
namespace TransApp.Model.HomePage
{
    /// <summary>
    /// The next stop of the on-duty assignment, as the upcoming-stop call returns it.
    /// </summary>
    public partial class UpcomingStopResponse
    {
        public string EntityId { get; set; }
        public string EntityType { get; set; }
        public string StopId { get; set; }
        public string StopName { get; set; }
        public string StopCity { get; set; }
        /// <summary>
        /// Coordinates come as strings, while StopLocation holds doubles, so putting this stop on a
        /// route map means parsing them first.
        /// </summary>
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Distance { get; set; }
        public string DrivingMode { get; set; }
        public string EstimatedTimeOfArrival { get; set; }
        /// <summary>
        /// The only typed flag here; Distance and EstimatedTimeOfArrival stay display text.
        /// </summary>
        public bool IsLastStop { get; set; }
        public string DockCommitmentStatus { get; set; }
        public string StopNumberByTotalStops { get; set; }
    }
}
