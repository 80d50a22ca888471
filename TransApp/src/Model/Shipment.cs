/*
 * Describes one row of a stop's pick or drop shipment list, as ProcessingStopModel and StopDetail
 * list it. The data members are all text, and each AID_ member holds an automation id for one
 * control of the row.
 */
namespace TransApp.Model
{
    /// <summary>
    /// A shipment picked or dropped at a stop, as listed in the processing stop.
    /// </summary>
    public class Shipment
    {
        public string ShipmentId { get; set; }
        public string ShipmentNumber { get; set; }
        /// <summary>
        /// Seq is text, so ordering by it compares characters: "10" sorts before "2".
        /// </summary>
        public string Seq { get; set; }
        public string ReferenceCodeValue { get; set; }
        public string ReferenceNumberValue { get; set; }
        public string NumOfAttachments { get; set; }

        #region AutomationIds
        /// <summary>
        /// There is one automation id per control (count, attach button, code, icon, id, number,
        /// sequence, details link).
        /// </summary>
        public string AID_AttachmentsCount { get; set; }
        public string AID_BtnAttach { get; set; }
        public string AID_ReferenceCodeValue { get; set; }
        public string AID_ShipmentAttachIcon { get; set; }
        public string AID_ShipmentID { get; set; }
        public string AID_ShipmentNumber { get; set; }
        public string AID_ShipmentSeq { get; set; }
        public string AID_ViewDetails { get; set; }
        #endregion
    }
}
