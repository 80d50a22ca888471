namespace TransApp.Model.TripDetail
{
    /// <summary>
    /// The shipment and stop whose attachments the attachments page shows.
    /// </summary>
    public class ShipmentAttachmentsModel
    {
        public string LoadId { get; set; }
        public string ShipmentId { get; set; }
        public string StopInitial { get; set; }
        public string StopLocation { get; set; }
        public string StopName { get; set; }
    }
}
