using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Utility;
using Xamarin.Forms;

namespace TransApp.ViewModels
{
    /// <summary>
    /// View model behind the signature step of a stop. A signature is either uploaded at once or,
    /// when offline, queued as an offline transaction and the stop's task status marked as
    /// authenticated.
    /// </summary>
    public class SignatureAuthenticationViewModel : AuthenticationBaseViewModel
    {
        protected readonly IUserProfileDataAccess _userProfileDataAccess;

        public TrackCommand SignatureSubmitClicked { get; set; }

        public SignatureAuthenticationViewModel(IUserProfileDataAccess userProfileDataAccess, IOnDutyDataAccess onDutyDataAccess, IGeneralEventDataAccess generalEventDataAccess) : base(onDutyDataAccess, generalEventDataAccess)
        {
            _userProfileDataAccess = userProfileDataAccess;
            SignatureSubmitClicked = new TrackCommand(this, SubmitSignature);
        }

        /// <summary>
        /// Method is used to handle the submit button/image click from UI and validates the image
        /// It deliver the signature image to signature submit command
        /// </summary>
        /// <param name="image">Object expected in Stream</param>
        public void OnSubmitButtonClicked(Stream image)
        {
            // An empty or missing stream is rejected here, so SubmitSignature can assume Image
            // holds data.
            if (image != null && image.Length > 0)
            {
                Image = image;
                // The command is run on the main thread because it toggles IsBusy and shows alerts
                // bound to the UI.
                Device.BeginInvokeOnMainThread(() => {
                    SignatureSubmitClicked.Execute(null);
                });
            }
            else
            {
                ShowAlert(TransportResource.Rx("Attachments_DisplayError"), TransportResource.Rx("Signature_Error"), TransportResource.Rx("Ok"));
                return;
            }
            
        }

        /// <summary>
        /// Method is used to prepare and submit the signature image to upload it on server
        /// It also handles the show/hide of progressbar for submit action
        /// </summary>
        private async Task SubmitSignature()
        {
            // The stream is read into bytes before the busy indicator is shown, so the model list
            // is complete before any upload or queueing starts.
            var fileBytes = GenericHelper.ReadStreamAndGiveByteArray(Image);
            var attachmentList = new System.Collections.Generic.List<BaseEntityAttachmentModel>()
            {
                new BaseEntityAttachmentModel()
                {
                    FileType = AttachmentFileType.Image,
                    File = fileBytes,
                    Category = AttachmentCategory.SIGN,
                    EntityType = AttachmentEntityType.STOP,
                    EntityCode = Config.OnDutyStop != null ? Config.OnDutyStop.StopID: Config.CurrentStop.StopID,
                    UploadedDateTime = Utils.SendStandardDateTime(System.DateTime.Now)
                }
            };

            IsBusy = true;

            var isUploaded = false;
            if (App.IsConnected)
            {
                isUploaded = await _userProfileDataAccess.UploadEntityAttachments(attachmentList);
            }
            else
            {
                // The queued entry keeps the same attachment list as JSON, so a later replay posts
                // the same payload to the same endpoint as the online path.
                var jsonObj = JsonConvert.SerializeObject(attachmentList);
                var obj = new OfflineTransactionTable()
                {
                    ApiUrl = Config.UploadEntityAttachments,
                    JsonDataObject = jsonObj,
                    MethodType = APIMethodType.PostMultiPartContentAsync
                };

                // When DbService is null the awaited expression is null and awaiting it throws, so
                // the offline path needs the database to be initialised.
                var res = await App.DbService?.InsertAsync(obj);
                if (res > 0)
                {
                    isUploaded = true;
                    var stopId = Config.OnDutyStop != null ? Config.OnDutyStop.StopID : Config.CurrentStop.StopID;
                    // TaskStatusTable is keyed by the numeric stop ID, so StopID must parse as an
                    // int. A missing row is left as it is; the signature is queued all the same.
                    var data = await App.DbService?.GetAsync<TaskStatusTable>(int.Parse(stopId));
                    if (data != null)
                    {
                        data.Authentication = "complete";
                        await App.DbService?.UpdateAsync<TaskStatusTable>(data);
                    }
                }
            }
            // The offline path counts as success once the transaction is queued, so the driver
            // proceeds just as after a real upload.
            if (isUploaded)
            {
                await OnSignatureSubmit();
                await GetOnDutyDataForOffline(true);
                GetOndutyAssignmentDetails();
                ShowToast(TransportResource.Rx("SignSubmitSuccesfull"));
            }
            else
            {
                // IsBusy is cleared before returning because the final reset below is skipped on
                // failure.
                IsBusy = false;
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                return;
            }

            IsBusy = false;

        }


        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
        }
    }
}
