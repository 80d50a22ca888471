/*
 * Prepares the attachments page for the model passed in on navigation. It decides whether
 * proof-of-delivery actions are shown, resets the shared file lists and the selection state,
 * attaches the file-selection handler and starts loading the existing attachments. Returning to
 * the page runs the same setup again.
 */
#region Using Directives

using System.Collections.Generic;
using System.Collections.ObjectModel;
using BrariNor.Xamarin.Core.DependencyInjection;
using FFImageLoading.Svg.Forms;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.HomePage;
using TransApp.Services;
using TransApp.Services.Interfaces;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

#endregion

namespace TransApp.ViewModels
{
    /// <summary>
    /// Define the <see cref="AttachmentsViewModel" /> .
    /// </summary>
    public class AttachmentsViewModel : AttachmentsBaseViewModel
    {
        #region Private Members

        private ObservableCollection<BaseEntityAttachmentModel> _attachmentsList;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AttachmentsViewModel" /> class.
        /// </summary>
        public AttachmentsViewModel()
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A null model or any entity type other than STOP or SHIPMENT hides and disables proof of
        /// delivery.
        /// </summary>
        private void LoadBulkAttachmentsPageData(ClientSideAttachmentModel clientAttachmentModel)
        {
            switch (clientAttachmentModel?.AttachmentEntityType)
            {
                case AttachmentEntityType.STOP:
                    // Proof of delivery is allowed for an on-duty stop or a pending stop whose
                    // type is not "Pick", or when App turns it on explicitly; SHIPMENT applies the
                    // same rule.
                    var IsDriverOnStop = App.IsDriverOnDuty && Config.OnDutyStop?.StopType != "Pick";
                    var IsDriverWithPendingStop = App.IsPartiallyCompletedWorkFlow && Config.CurrentStop?.StopType != "Pick";
                    IsPodVisible = IsPodEnabled = IsDriverOnStop || IsDriverWithPendingStop || App.IsPODVisibleAndEnabledExplicitly;
                    break;

                case AttachmentEntityType.SHIPMENT:
                    var IsDriverOnStop_app = App.IsDriverOnDuty && Config.OnDutyStop?.StopType != "Pick";
                    var IsDriverWithPendingStop_app = App.IsPartiallyCompletedWorkFlow && Config.CurrentStop?.StopType != "Pick";
                    IsPodVisible = IsPodEnabled = IsDriverOnStop_app || IsDriverWithPendingStop_app || App.IsPODVisibleAndEnabledExplicitly;
                    break;

                default:
                    IsPodVisible = IsPodEnabled = false;
                    break;
            }

            // The shared file lists in Config are replaced with empty ones, so no earlier
            // selection carries over into this load.
            Config.FilePaths = new List<string>();
            Config.FileDataList = new List<FileData>();
            // The page opens in normal mode, with the select label shown and delete mode off.
            SelectClearLabelText = TransportResource.Rx("SELECT");
            IsDeleteModeEnabled = false;
            // The handler is removed before it is added again on every load, so OnFilesSelected
            // stays attached only once however often the page is opened.
            App.FilesSelectedEvent -= OnFilesSelected;
            App.FilesSelectedEvent += OnFilesSelected;
            GetMediaAttachamentAsync(clientAttachmentModel);
            IsTitleVisible = true;
            IsBackVisible = true;
        }

        #endregion

        /// <summary>
        /// Executes when [navigated to].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void NavigatedTo(object parameter = null)
        {
            if (parameter == null)
            {
                return;
            }

            var recivedParameters = parameter as Dictionary<string, object>;

            // Only the AttachmentsModel key is read; a dictionary without it leaves the page as it
            // was.
            if (recivedParameters.ContainsKey("AttachmentsModel"))
            {
                var clientAttachmentModel = recivedParameters["AttachmentsModel"] as ClientSideAttachmentModel;
                LoadBulkAttachmentsPageData(clientAttachmentModel);
            }
        }

        /// <summary>
        /// Executes when [pop to].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);

            // Returning to the page repeats the full load with the parameter kept by the base
            // class.
            this.NavigatedTo(this.parameter);
        }
    }
}
