namespace TransApp.Model.TripDetail
{
    /// <summary>
    /// An item or container of a shipment. The Is*Visible, StateLabel and StateIconPath values
    /// are set on the device to expand or collapse the item.
    /// </summary>
    public class ShipmentElement
    {
        public string ElementId { get; set; }
        public string ContainerType { get; set; }
        public string ContainerDescription { get; set; }
        public bool IsItemVisible { get; set; }
        public bool IsItemSummaryLevelVisible { get; set; }
        public bool IsNonItemSummaryLevelVisible { get; set; }
        public string StateLabel { get; set; }
        public string StateIconPath { get; set; }
    }

    /// <summary>
    /// Received quantities of a shipment; no member is read yet.
    /// </summary>
    public class ShipmentReceivedQuantity
    {
    }
}
