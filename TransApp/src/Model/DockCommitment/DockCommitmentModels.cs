using System.Collections.Generic;

namespace TransApp.Model.DockCommitment
{
    /// <summary>
    /// A dock commitment of a stop, as created, updated and read back.
    /// </summary>
    public partial class DockCommitmentModel
    {
        public string DockCommitmentID { get; set; }
        public string DockID { get; set; }
        public string DockDescription { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string LoadID { get; set; }
        public string TripID { get; set; }
        public string StopID { get; set; }
        public string UserID { get; set; }
    }

    /// <summary>
    /// Free dock slots found for a requested time: those that match it and those close to it.
    /// </summary>
    public class DockSlotsModel
    {
        public List<SlotModel> ExactMatch { get; set; }
        public List<SlotModel> CloseMatch { get; set; }
    }

    /// <summary>
    /// A free slot at a dock; Slot is the text the user picks.
    /// </summary>
    public partial class SlotModel
    {
        public string DockId { get; set; }
        public string Slot { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }
}
