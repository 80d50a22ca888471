/*
 * Describes a stop while it is being processed. It carries the same shipment and proof fields as
 * the offline StopDetail, and adds the stop status, pick and drop reference numbers, and flags for
 * what each page shows. Nearly every value is text, including the attachment count.
 */
using System.Collections.Generic;

namespace TransApp.Model
{
    /// <summary>
    /// A stop as it is being processed: its shipments, reference numbers and proof state.
    /// </summary>
    public class ProcessingStopModel
    {
        public string StopStatus { get; set; }
        public string DropBeforeDate { get; set; }
        public string ReportedDate { get; set; }
        /// <summary>
        /// Picks and drops are kept in separate lists, so one stop can both load and unload
        /// shipments.
        /// </summary>
        public List<Shipment> PickShipments { get; set; }
        public List<Shipment> DropShipments { get; set; }
        /// <summary>
        /// Only one pick and one drop reference code and value pair fit here, next to the QR pair
        /// below.
        /// </summary>
        public string PickReferenceNumberCode { get; set; }
        public string PickReferenceNumberValue { get; set; }
        public string DropReferenceNumberCode { get; set; }
        public string DropReferenceNumberValue { get; set; }
        public string QrReferenceNumberCode { get; set; }
        public string QrReferenceNumberValue { get; set; }
        public string NumOfAttachments { get; set; }
        public string PodAttached { get; set; }
        /// <summary>
        /// There are two pairs of flags, so the stop page and the shipments page can show or hide
        /// the pick and drop lists independently.
        /// </summary>
        public bool IsPickShipmentVisible { get; set; }
        public bool IsDropShipmentVisible { get; set; }
        public bool IsPickShipmentVisible_ShipmentsPage { get; set; }
        public bool IsDropShipmentVisible_ShipmentsPage { get; set; }
    }
}
