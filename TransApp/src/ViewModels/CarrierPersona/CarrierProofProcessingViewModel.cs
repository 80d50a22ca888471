/*
 * Carrier proof-processing view model. It passes both data accesses to the base and wires
 * UploadAttachCommand, which opens attach options for the group holding the tapped attachment.
 */
using BrariNor.Xamarin.Core.Analytics;
using BrariNor.Xamarin.Core.DependencyInjection;
using System.Linq;
using TransApp.DataManager.Interfaces;
using TransApp.Model;
using TransApp.Model.TripDetail;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.ViewModels.EmployeePersona;
using TransApp.Views.CarrierPersona;

namespace TransApp.ViewModels.CarrierPersona
{
    public class CarrierProofProcessingViewModel : ProofProcessingBaseViewModel
    {
        #region Constructor
        public CarrierProofProcessingViewModel(IStopDetailsDataAccess stopDetailsDataAccess, IHomePageDataAccess homePageDataAccess) : base(stopDetailsDataAccess, homePageDataAccess)
        {
            UploadAttachCommand = new TrackCommand<AttachmentDocumentModel>(this, OnUploadAttachmentTapped);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Picks the first group that contains the attachment under ==. If AttachmentsGroups is
        /// null or no group matches, a null ObjectId goes to AttachButtonTapAction. The app-wide
        /// POD flag is set before the action is invoked.
        /// </summary>
        private void OnUploadAttachmentTapped(AttachmentDocumentModel attachment)
        {
            ShowAttachOptions = true;
            var selectedAttachmentGroup = AttachmentsGroups?.Where(x => x.Any(y => y == attachment)).FirstOrDefault();
            App.IsPODVisibleAndEnabledExplicitly = true;
            AttachButtonTapAction?.Invoke(selectedAttachmentGroup?.ObjectId);
        }
        #endregion
    }
}
