/*
 * Employee proof-processing screen that adds an upload command. When the device is online, a
 * tapped attachment turns on the attach options and passes the ObjectId of the group containing
 * that attachment to AttachButtonTapAction.
 */
using System.Linq;
using TransApp.DataManager.Interfaces;
using TransApp.Model;
using TransApp.Model.TripDetail;
using TransApp.Utility;
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.EmployeePersona
{
    public class EmployeeProofProcessingViewModel : ProofProcessingBaseViewModel
    {
        public EmployeeProofProcessingViewModel(IStopDetailsDataAccess stopDetailsDataAccess, IHomePageDataAccess homePageDataAccess) : base(stopDetailsDataAccess, homePageDataAccess)
        {
            UploadAttachCommand = new TrackCommand<AttachmentDocumentModel>(this, OnUploadAttachmentTapped);
        }

        private void OnUploadAttachmentTapped(AttachmentDocumentModel attachment)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            ShowAttachOptions = true;

            // The group is found by comparing items with ==; if no group holds the attachment, the
            // action receives null.
            AttachmentGroup group = AttachmentsGroups?.Where(x => x.Any(y => y == attachment))?.FirstOrDefault();
            App.IsPODVisibleAndEnabledExplicitly = true;

            AttachButtonTapAction?.Invoke(group?.ObjectId);
        }
    }
}
