namespace TransApp.Model.TripDetail
{
    /// <summary>
    /// Starts duty on a load or trip (lowercase JSON names).
    /// </summary>
    public class StartDutyRequestModel
    {
        public string entityID { get; set; }
        public string entityType { get; set; }
        public string userID { get; set; }
        public bool isTeamDriver { get; set; }
        public bool isRelayDriver { get; set; }
    }
}
