using System.Collections.Generic;

namespace TransApp.Model.OnDuty
{
    /// <summary>
    /// The on-duty assignment's details kept on the device so its pages keep working offline.
    /// </summary>
    public partial class OndutyAssignmentDetailsForOfflineModel
    {
        public List<ShipmentModel> ShipmentDetails { get; set; }
        public List<PodExceptionCodes> StopPODCodes { get; set; }
    }
}
