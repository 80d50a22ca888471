using System.Collections.Generic;
using TransApp.Localization;
using TransApp.Model.TripDetail;
using TransApp.Utility;

// The model members over LoadModel.cs's types (Entity, Stop, RefNumber, DockCommitmentDetails) and
// Utils; they come into the build with those files.
namespace TransApp.Model
{
    public partial class Assignment
    {
        public Entity Entity { get; set; }
    }

    public partial class ShipmentModel
    {
        public List<ShipmentRefNumList> ReferenceNumbersList { get; set; }
    }
}

namespace TransApp.Model.TripDetail
{
    /// <summary>
    /// A reference number of a shipment (e.g. a damaged quantity), entered on the shipment page.
    /// </summary>
    public class ShipmentRefNumList : RefNumber
    {
        /// <summary>
        /// The language pack's label for the code, else the description.
        /// </summary>
        public string TranslatedReferenceNumberCode => TransportResource.GetResource(ReferenceNumberCode) ?? ReferenceDesc;
    }
}

namespace TransApp.Model.HomePage
{
    public partial class UpcomingStopResponse
    {
        public DockCommitment DockCommitment { get; set; }
    }

    public class DockCommitment : DockCommitmentDetails
    {
    }
}

namespace TransApp.Model.OnDuty
{
    public partial class OndutyAssignmentDetailsForOfflineModel
    {
        public List<Entity> LoadDetails { get; set; }
        public List<StopDetail> StopDetails { get; set; }
    }

    /// <summary>
    /// A stop of the on-duty assignment with what its pages show offline: where it is, how far,
    /// and its shipments and proof state.
    /// </summary>
    public class StopDetail : Stop
    {
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Distance { get; set; }
        public string DrivingMode { get; set; }
        public bool IsLastStop { get; set; }
        public string DropBeforeDate { get; set; }
        public string ReportedDate { get; set; }
        public List<Shipment> PickShipments { get; set; }
        public List<Shipment> DropShipments { get; set; }
        public string QrReferenceNumberCode { get; set; }
        public string QrReferenceNumberValue { get; set; }
        public string NumOfAttachments { get; set; }
        public string PodAttached { get; set; }
    }
}

namespace TransApp.Model.DockCommitment
{
    public partial class DockCommitmentModel
    {
        public string ConvertedStartDate => Utils.ConvertDateTime(StartDate);
        public string ConvertedEndDate => Utils.ConvertDateTime(EndDate);
    }

    public partial class SlotModel
    {
        public string ConvertedStartDate => Utils.ConvertDateTime(StartDate);
        public string ConvertedEndDate => Utils.ConvertDateTime(EndDate);
    }
}
