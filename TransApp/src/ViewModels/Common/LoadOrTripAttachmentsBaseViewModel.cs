/*
 * Drives a load's or a trip's attachment page for carriers and employees. NavigatedTo reads the
 * entity type and id from the navigation dictionary, picks the title and whether adding is
 * allowed, then loads the documents. Loading places every document in one AttachmentGroup headed
 * by the title and replaces CarrierAttachmentsGroups with it. The header's Select and the bar's
 * close button both go through SetSelectionMode, which makes only the chosen group selectable and
 * unticks every document. Deleting collects the ticked ids, leaves selection mode, sends the ids
 * and reloads; returning from the upload page reloads too.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.TripDetail;
using TransApp.Utility;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// Attachments of a carrier's or employee's load or trip. Pushed with "DataModel" (the details
    /// shown above the list), "EntityType" (LOAD or TRIP), "EntityId" and, optionally,
    /// "CanAddAttachments". A group's header switches its documents into selection for deletion.
    /// </summary>
    public class LoadOrTripAttachmentsBaseViewModel : BaseViewModel
    {
        private readonly IHomePageDataAccess _homePageDataAccess;
        private AttachmentEntityType _entityType;
        private string _entityId;
        private CarrierDetailModel _carrierDataModel;
        private ObservableCollection<AttachmentGroup> _carrierAttachmentsGroups;
        private string _title;
        private bool _showAddIcon;
        private bool _showAttachOptions;
        private bool _isAttachmentTopBarVisible;
        private View _bottomAttachmentsView;

        public LoadOrTripAttachmentsBaseViewModel()
        {
            _homePageDataAccess = IocHelper.Resolve<IHomePageDataAccess>();
            NavBarAddClicked = new TrackCommand(this, OnNavBarAddClicked);
            AttachmentsBarCloseClicked = new TrackCommand(this, () => SetSelectionMode(null));
            AttachmentsBarDeleteClicked = new TrackCommand(this, DeleteSelectedAttachments);
        }

        public TrackCommand NavBarAddClicked { get; }
        public TrackCommand AttachmentsBarCloseClicked { get; }
        public TrackCommand AttachmentsBarDeleteClicked { get; }

        public CarrierDetailModel CarrierDataModel { get => _carrierDataModel; set => SetProperty(ref _carrierDataModel, value); }
        public ObservableCollection<AttachmentGroup> CarrierAttachmentsGroups { get => _carrierAttachmentsGroups; set => SetProperty(ref _carrierAttachmentsGroups, value); }
        public string Title { get => _title; set => SetProperty(ref _title, value); }
        public string TotalDistance => CarrierDataModel?.TotalDistance;
        /// <summary>
        /// This is a fixed value, so the entity id view always shows on this page.
        /// </summary>
        public bool ShowEntityIdView => true;
        public bool ShowAddIcon { get => _showAddIcon; set => SetProperty(ref _showAddIcon, value); }
        public bool ShowAttachOptions { get => _showAttachOptions; set => SetProperty(ref _showAttachOptions, value); }
        public bool IsAttachmentTopBarVisible { get => _isAttachmentTopBarVisible; set => SetProperty(ref _isAttachmentTopBarVisible, value); }
        public View BottomAttachmentsView { get => _bottomAttachmentsView; set => SetProperty(ref _bottomAttachmentsView, value); }

        private async Task LoadAttachments()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsBusy = true;
            // The single group takes the entity id and the page title, so the title must be set
            // before loading.
            var group = new AttachmentGroup { ObjectId = _entityId, Heading = Title, HeaderSelectText = TransportResource.Rx("SELECT") };
            // A null result from the data access is treated as an empty list.
            foreach (var document in await _homePageDataAccess.GetEntityAttachments(_entityId, _entityType.ToString()) ?? new List<AttachmentDocumentModel>())
            {
                group.Add(document);
            }
            // Select shows only when the group holds at least one document.
            group.StopsShowSelectButton = group.Count > 0;
            // Assigning a new collection raises one change for the bound list instead of editing
            // the old groups.
            CarrierAttachmentsGroups = new ObservableCollection<AttachmentGroup> { group };
            IsBusy = false;
        }

        /// <summary>
        /// The header's Select starts choosing documents of that group for deletion; Clear ends it.
        /// </summary>
        public void OnHeaderSelectClicked(AttachmentGroup group)
        {
            // While the bar is visible, tapping any header ends selection instead of moving it to
            // the tapped group.
            SetSelectionMode(IsAttachmentTopBarVisible ? null : group);
        }

        private void SetSelectionMode(AttachmentGroup selectedGroup)
        {
            // A null group means selection mode is off: the bar hides and every header reads
            // SELECT.
            IsAttachmentTopBarVisible = selectedGroup != null;
            foreach (var group in CarrierAttachmentsGroups ?? new ObservableCollection<AttachmentGroup>())
            {
                group.HeaderSelectText = TransportResource.Rx(group == selectedGroup ? "CLEAR" : "SELECT");
                foreach (var document in group)
                {
                    document.IsChecked = false;
                    document.IsSelectionModeEnabled = group == selectedGroup;
                }
            }
        }

        private async Task DeleteSelectedAttachments()
        {
            // The ids are collected before SetSelectionMode, because that call unticks every
            // document; swapping the order would always give an empty list.
            var ids = (CarrierAttachmentsGroups ?? new ObservableCollection<AttachmentGroup>()).SelectMany(g => g).Where(d => d.IsChecked).Select(d => d.DocId).ToList();
            SetSelectionMode(null);
            // With nothing ticked, this just leaves selection mode. Offline, selection has already
            // ended and the ticks are gone.
            if (ids.Count == 0)
            {
                return;
            }
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            await _homePageDataAccess.DeleteEntityAttachments(ids);
            await LoadAttachments();
        }

        private void OnNavBarAddClicked()
        {
            // Each tap builds a new view with its own close handler and replaces the bound one.
            var options = new BottomAttachOptionsView(_entityType, _entityId);
            options.CloseIconClicked += (s, e) => ShowAttachOptions = false;
            BottomAttachmentsView = options;
            ShowAttachOptions = true;
        }

        /// <summary>
        /// Back from the upload page the list is read again, with the files just added.
        /// </summary>
        public override async void PopTo(object parameter = null)
        {
            // This is async void, so whoever calls PopTo does not wait for the reload.
            base.PopTo(parameter);
            await LoadAttachments();
        }

        public override async void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            if (!(parameter is Dictionary<string, object> param) || !param.ContainsKey("EntityType") || !param.ContainsKey("EntityId"))
            {
                return;
            }
            _entityType = (AttachmentEntityType)param["EntityType"];
            _entityId = param["EntityId"] as string;
            CarrierDataModel = param.TryGetValue("DataModel", out var dataModel) ? dataModel as CarrierDetailModel : null;
            // TotalDistance is read from CarrierDataModel and has no setter of its own, so its
            // change is raised here by hand.
            OnPropertyChanged(nameof(TotalDistance));
            // If "CanAddAttachments" holds true or false, that value is used; if it holds any
            // other value, the icon is hidden; if it is absent, Config.CanEditAttachments decides.
            ShowAddIcon = param.TryGetValue("CanAddAttachments", out var canAdd) ? canAdd is bool allowed && allowed : Config.CanEditAttachments;
            // Every type other than LOAD gets the trip title.
            Title = TransportResource.Rx(_entityType == AttachmentEntityType.LOAD ? "Load_Attachments" : "Trip_Attachments");
            await LoadAttachments();
        }
    }
}
