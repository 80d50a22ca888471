/*
 * Holds the full details of one shipment. The other part of this partial class adds
 * ReferenceNumbersList, and the offline assignment model keeps a list of these in ShipmentDetails
 * so shipment pages work without a connection.
 */
using System.Collections.Generic;
using TransApp.Model.TripDetail;

namespace TransApp.Model
{
    /// <summary>
    /// The details of one shipment: quantities, status, reference numbers and its items.
    /// </summary>
    public partial class ShipmentModel
    {
        public string ShipmentId { get; set; }
        public string ShipmentStatus { get; set; }
        /// <summary>
        /// Quantities arrive as text, so any sum or comparison needs parsing first.
        /// </summary>
        public string Pallets { get; set; }
        public string Pieces { get; set; }
        public string Weight { get; set; }
        public string Volume { get; set; }
        public string DetailLevelInfo { get; set; }
        /// <summary>
        /// These are the shipment's items or containers, which the page expands and collapses.
        /// </summary>
        public List<ShipmentElement> ShipmentElements { get; set; }
        /// <summary>
        /// Pick and drop each have exactly two fixed description and value pairs. Any longer list
        /// of reference numbers only fits in ReferenceNumbersList.
        /// </summary>
        public string PickReferenceNumber1Description { get; set; }
        public string PickReferenceNumber1Value { get; set; }
        public string PickReferenceNumber2Description { get; set; }
        public string PickReferenceNumber2Value { get; set; }
        public string DropReferenceNumber1Description { get; set; }
        public string DropReferenceNumber1Value { get; set; }
        public string DropReferenceNumber2Description { get; set; }
        public string DropReferenceNumber2Value { get; set; }
    }
}
