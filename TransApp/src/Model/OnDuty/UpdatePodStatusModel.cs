using System.Collections.Generic;
using TransApp.DataManager.LocalDB.Tables;

namespace TransApp.Model.OnDuty
{
    /// <summary>
    /// Proof-of-delivery update for a stop: EntityType "Stop" carries a stop-level exception
    /// code, "Shipment" the received quantities of the stop's shipments.
    /// </summary>
    public class UpdatePodStatusModel
    {
        public string EntityType { get; set; }
        public string StopID { get; set; }
        public string UserID { get; set; }
        public string StopLevelExceptionCode { get; set; }
        public List<ShipmentQuantitiesTable> ShipmentsList { get; set; }
        public string SignedBy { get; set; }
    }
}
