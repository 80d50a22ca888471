namespace TransApp.Model.OnDuty
{
    /// <summary>
    /// The stop shown at the top of the proof-processing page.
    /// </summary>
    public class StopInfo
    {
        public string LoadId { get; set; }
        public string StopId { get; set; }
        public string LocationID { get; set; }
        public string StopName { get; set; }
        public string StopInitial { get; set; }
        public string StopLocation { get; set; }
        public string StopIndexLabel { get; set; }
    }
}
