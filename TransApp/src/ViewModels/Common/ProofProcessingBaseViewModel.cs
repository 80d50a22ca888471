/*
 * Lists the proof documents of a stop and of each distinct shipment picked up or dropped there,
 * and lets the user add documents, delete them and finish. NavigatedTo reads the stop from the
 * navigation dictionary and calls LoadGroups. LoadGroups fetches the processing stop and builds
 * one AttachmentGroup per entity through GetGroup. Closing the attach sheet, a deletion and each
 * PopTo all reload every group the same way. The deletion mode is shared by all groups:
 * SetEditMode switches every real document at once and clears its tick. Completion is refused
 * while any group still holds an attach row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.OnDuty;
using TransApp.Model.TripDetail;
using TransApp.Utility;
using TransApp.Views.CustomControls;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// Proof processing of a carrier's or employee's stop: the proof documents of the stop and of
    /// each shipment handled there, one group each. A group without a proof of delivery shows an
    /// attach row; ticked documents can be deleted. The stop comes as "StopInfo".
    /// </summary>
    public class ProofProcessingBaseViewModel : BaseViewModel
    {
        private readonly IStopDetailsDataAccess _stopDetailsDataAccess;
        private readonly IHomePageDataAccess _homePageDataAccess;
        /// <summary>
        /// Result of the last LoadGroups call. Its pick and drop shipments give the shipment
        /// groups, and it is handed on to the QR scan page.
        /// </summary>
        private ProcessingStopModel _processingStop;
        private StopInfo _stopInfo;
        private ObservableCollection<AttachmentGroup> _attachmentsGroups;
        private bool _showAttachOptions;
        private bool _isAttachmentTopBarVisible;
        private bool _showQrIcon;
        private View _bottomAttachmentsView;

        public ProofProcessingBaseViewModel(IStopDetailsDataAccess stopDetailsDataAccess, IHomePageDataAccess homePageDataAccess)
        {
            _stopDetailsDataAccess = stopDetailsDataAccess;
            _homePageDataAccess = homePageDataAccess;
            AttachButtonTapAction = ShowAttachOptionsFor;
            AttachmentTappedCommand = new TrackCommand<AttachmentDocumentModel>(this, OnAttachmentTapped);
            CheckCommand = new TrackCommand<AttachmentDocumentModel>(this, item => item.IsChecked = true);
            UncheckCommand = new TrackCommand<AttachmentDocumentModel>(this, item => item.IsChecked = false);
            AttachmentsTopBarCloseClicked = new TrackCommand(this, () => SetEditMode(false));
            AttachmentsTopBarDeleteClicked = new TrackCommand(this, DeleteCheckedAttachments);
            CompleteButtonCommand = new TrackCommand(this, OnCompleteClicked);
            NavBarQrClicked = new TrackCommand(this, OnQrClicked);
        }

        public TrackCommand<AttachmentDocumentModel> UploadAttachCommand { get; protected set; }
        public TrackCommand<AttachmentDocumentModel> AttachmentTappedCommand { get; }
        public TrackCommand<AttachmentDocumentModel> CheckCommand { get; }
        public TrackCommand<AttachmentDocumentModel> UncheckCommand { get; }
        public TrackCommand AttachmentsTopBarCloseClicked { get; }
        public TrackCommand AttachmentsTopBarDeleteClicked { get; }
        public TrackCommand CompleteButtonCommand { get; }
        public TrackCommand NavBarQrClicked { get; }

        /// <summary>
        /// Opens the attach options for the stop or shipment whose id it is given.
        /// </summary>
        public Action<string> AttachButtonTapAction { get; set; }

        public StopInfo StopInfo { get => _stopInfo; set => SetProperty(ref _stopInfo, value); }
        public ObservableCollection<AttachmentGroup> AttachmentsGroups { get => _attachmentsGroups; set => SetProperty(ref _attachmentsGroups, value); }
        public bool ShowAttachOptions { get => _showAttachOptions; set => SetProperty(ref _showAttachOptions, value); }
        public bool IsAttachmentTopBarVisible { get => _isAttachmentTopBarVisible; set => SetProperty(ref _isAttachmentTopBarVisible, value); }
        public bool ShowEntityIdView => true;
        public bool ShowQrIcon { get => _showQrIcon; set => SetProperty(ref _showQrIcon, value); }
        public View BottomAttachmentsView { get => _bottomAttachmentsView; set => SetProperty(ref _bottomAttachmentsView, value); }

        /// <summary>
        /// Rebuilds every group from the server, with the stop's group first and then one group per
        /// distinct shipment id. Without a stop it does nothing. Offline it only shows the alert
        /// and leaves the old groups in place.
        /// </summary>
        private async Task LoadGroups()
        {
            if (StopInfo == null)
            {
                return;
            }
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsBusy = true;
            _processingStop = await _stopDetailsDataAccess.GetProcessingStops(StopInfo.StopId);
            var groups = new ObservableCollection<AttachmentGroup>
            {
                await GetGroup(StopInfo.StopId, AttachmentEntityType.STOP, StopInfo.StopName)
            };
            // Missing pick or drop lists count as empty. Example: pick S1, S2 and drop S2, S3 give
            // the ids S1, S2, S3, so there are four groups including the stop's.
            var shipments = (_processingStop?.PickShipments ?? new List<Shipment>()).Concat(_processingStop?.DropShipments ?? new List<Shipment>());
            foreach (var shipmentId in shipments.Select(s => s.ShipmentId).Distinct())
            {
                groups.Add(await GetGroup(shipmentId, AttachmentEntityType.SHIPMENT, shipmentId));
            }
            // The whole collection is replaced rather than edited, so bindings see one property
            // change instead of one per group.
            AttachmentsGroups = groups;
            // The QR icon needs at least one shipment group besides the stop's group; in the
            // example above, 4 > 1 shows it.
            ShowQrIcon = groups.Count > 1;
            IsBusy = false;
        }

        /// <summary>
        /// The documents of one stop or shipment, followed by an attach row while none of them is a
        /// proof of delivery.
        /// </summary>
        private async Task<AttachmentGroup> GetGroup(string objectId, AttachmentEntityType entityType, string heading)
        {
            var group = new AttachmentGroup { ObjectId = objectId, Heading = heading };
            // A null answer counts as no documents. The entity type is sent to the server as the
            // enum member's name.
            foreach (var document in await _homePageDataAccess.GetEntityAttachments(objectId, entityType.ToString()) ?? new List<AttachmentDocumentModel>())
            {
                group.Add(document);
            }
            // One proof of delivery is enough to leave out the attach row. OnCompleteClicked reads
            // a remaining attach row as a missing proof.
            if (!group.Any(d => d.IsPod))
            {
                group.Add(new AttachmentDocumentModel { DocName = TransportResource.Rx("ADD_AN_ATTACHMENT"), IsAttachButtonVisible = true });
            }
            return group;
        }

        private void ShowAttachOptionsFor(string objectId)
        {
            // An id equal to the stop's id is taken as the stop; any other id is taken as a
            // shipment.
            var entityType = objectId == StopInfo?.StopId ? AttachmentEntityType.STOP : AttachmentEntityType.SHIPMENT;
            var options = new BottomAttachOptionsView(entityType, objectId);
            // Closing the sheet reloads every group, so a new upload replaces the attach row of
            // its group.
            options.CloseIconClicked += async (s, e) =>
            {
                ShowAttachOptions = false;
                await LoadGroups();
            };
            BottomAttachmentsView = options;
        }

        /// <summary>
        /// A tap on a document starts the selection for deletion, with the tapped one ticked.
        /// </summary>
        private void OnAttachmentTapped(AttachmentDocumentModel attachment)
        {
            if (attachment == null || attachment.IsAttachButtonVisible)
            {
                return;
            }
            // SetEditMode clears every tick first, so the tapped document has to be ticked after
            // that call, not before it.
            SetEditMode(true);
            attachment.IsChecked = true;
        }

        /// <summary>
        /// The group header's Select starts choosing documents for deletion; Clear ends it.
        /// </summary>
        public void OnHeaderSelectClicked(AttachmentGroup group)
        {
            // Works as a toggle over the documents of every group, whichever header was tapped.
            SetEditMode(!IsAttachmentTopBarVisible);
        }

        private void SetEditMode(bool enabled)
        {
            IsAttachmentTopBarVisible = enabled;
            // Entering and leaving the mode both clear all ticks. Attach rows are kept out by
            // Documents.
            foreach (var document in Documents)
            {
                document.IsChecked = false;
                document.IsInEditMode = enabled;
            }
        }

        /// <summary>
        /// All real documents of all groups, without attach rows. With no groups the sequence is
        /// empty.
        /// </summary>
        private IEnumerable<AttachmentDocumentModel> Documents =>
            (AttachmentsGroups ?? new ObservableCollection<AttachmentGroup>()).SelectMany(g => g).Where(d => !d.IsAttachButtonVisible);

        private async Task DeleteCheckedAttachments()
        {
            // The ids are taken before SetEditMode, because that call clears the ticks they are
            // read from.
            var ids = Documents.Where(d => d.IsChecked).Select(d => d.DocId).ToList();
            SetEditMode(false);
            if (ids.Count == 0)
            {
                return;
            }
            // Offline, the selection is already gone and nothing is deleted.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            await _homePageDataAccess.DeleteEntityAttachments(ids);
            await LoadGroups();
        }

        /// <summary>
        /// Proof processing is done once every group holds a proof of delivery.
        /// </summary>
        private async Task OnCompleteClicked()
        {
            // Comparing with false also catches groups that never loaded: null != false holds, so
            // the alert shows. The page closes only when groups are loaded and none of them has an
            // attach row.
            if (AttachmentsGroups?.Any(g => g.Any(d => d.IsAttachButtonVisible)) != false)
            {
                ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("POD_Documents_Not_Uploaded"), TransportResource.Rx("Ok"));
                return;
            }
            await App.navigationService.PopAsync();
        }

        private async Task OnQrClicked()
        {
            await App.navigationService.PushAsync(CustomQRScanPage.QRScanPage(_processingStop, this, StopInfo?.StopId));
        }

        public override async void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            // A missing key keeps the current stop. A value that is not a StopInfo sets the stop
            // to null, and LoadGroups then does nothing.
            if (parameter is Dictionary<string, object> param && param.TryGetValue("StopInfo", out var stopInfo))
            {
                StopInfo = stopInfo as StopInfo;
            }
            await LoadGroups();
        }

        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            // Runs NavigatedTo again with the view model's parameter field, so each PopTo reloads
            // the groups.
            NavigatedTo(this.parameter);
        }
    }
}
