namespace TransApp.Model.OnDuty
{
    /// <summary>
    /// A location report for the entity in progress (lowercase JSON names).
    /// </summary>
    public class UpdateLocationRequest
    {
        public string driverCode { get; set; }
        public string eventCode { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string entityID { get; set; }
        public string entityType { get; set; }
        public string userId { get; set; }
        public string updatedDateTime { get; set; }
    }
}
