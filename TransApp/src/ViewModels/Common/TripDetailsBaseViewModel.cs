/*
 * A base view model for load and trip detail pages. It fetches an entity by id, online or offline,
 * then derives the detail cards, weight title, distance, trailer number and stop automation ids
 * from it through GetPageData. It also drives the attachment list with delete and refresh, the
 * bottom "more" popup and its actions, the decline page, the route map page and a pending-task
 * check. Whether a step treats the entity as a load or a trip depends on comparing
 * Config.CurrentLoadType, and Config.CurrentLoadOrTripId identifies it. Network methods first
 * check App.IsConnected and show the not-connected alert instead of calling homePageDataAccess.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.HomePage;
using TransApp.Model.TripDetail;
using TransApp.Views.Pages;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    public class TripDetailsBaseViewModel : BaseViewModel
    {
        #region Private members
        /// <summary>
        /// Bound to the pull-to-refresh indicator of the attachments page;
        /// RefreshTheTripAttachmentsPage sets it only around the fetch.
        /// </summary>
        private bool _isTripAttachmentPageRefreshing;
        /// <summary>
        /// The entity loaded by GetPageData; most derived values read it, so it must be set before
        /// the methods that use it run.
        /// </summary>
        private Entity _loadOrTripDetail;
        private List<StopLocation> _stopLocations;
        private bool _showEntityIdView;
        private bool _showPopup;
        private bool _showAttachOptions;
        private string _totalDistance;
        private string _declinePageTitle;
        private string _attachmentsCount;
        private string _pageTitle;
        private string _attachmentsPageTitle;
        private PopupFromBottom _popup;
        /// <summary>
        /// Source of every remote call here: details, attachments, stop locations and assignment
        /// updates.
        /// </summary>
        private readonly IHomePageDataAccess homePageDataAccess;
        /// <summary>
        /// Counts map icon taps since the last reset; any value above 1 makes OnMapIconClicked
        /// return without navigating.
        /// </summary>
        private int mapIconTapCount;

        private bool _isTripDetailPageRefreshing;
        private List<Stop> _stopsList;
        /// <summary>
        /// The attach options view built by GetBottomAttachmentsPopup; replaced by a new view on
        /// each call.
        /// </summary>
        public BottomAttachOptionsView _bottomAttachmentsView;
        private string _weightTitle;
        private bool _isClientKeyAvailable;
        private string _currentTrailerNumber;
        private ObservableCollection<ItemModel> _loadOrTripDetailCards;
        /// <summary>
        /// Backing value for SelectedReason; compared with Equals against each entry of
        /// DeclineReasonCodes when the getter restyles the list.
        /// </summary>
        private DeclineReasonCodes _selectedReason;
        private ObservableCollection<DeclineReasonCodes> _declineReasonCodes;
        private bool _isInfoBarVisible;
        private string _infoBarMessage;
        private bool _infoBarShowDone;
        private bool _infoBarShowInfo;
        private bool _infoBarShowError;
        private string _infoBarBackground;
        private bool _showTrailerNumber;
        private bool _showTrailerNumbers;
        #endregion Private members

        #region Public properties

        public string CurrentTrailerNumber
        {
            get
            {
                return _currentTrailerNumber;
            }
            set
            {
                SetProperty(ref _currentTrailerNumber, value);
            }
        }

        public string WeightTitle
        {
            get
            {
                return _weightTitle;
            }
            set
            {
                SetProperty(ref _weightTitle, value);
            }
        }

        public bool IsClientKeyAvailable
        {
            get
            {
                return _isClientKeyAvailable;
            }
            set
            {
                SetProperty(ref _isClientKeyAvailable, value);
            }
        }
        public bool IsTripDetailPageRefreshing
        {
            get
            {
                return _isTripDetailPageRefreshing;
            }
            set
            {
                SetProperty(ref _isTripDetailPageRefreshing, value);
            }
        }
        public List<Stop> StopsList
        {
            get
            {
                return _stopsList;
            }
            set
            {
                SetProperty(ref _stopsList, value);
            }
        }

        /// <summary>
        /// Read-only and computed from App.IsDriverOnDuty on each read; nothing in this class
        /// raises a change notification for it.
        /// </summary>
        public bool ShowOnDutyBarView
        {
            get { return App.IsDriverOnDuty; }
        }

        public bool IsInfoBarVisible
        {
            get
            {
                return _isInfoBarVisible;
            }
            set
            {
                SetProperty(ref _isInfoBarVisible, value);
            }
        }
        public string InfoBarMessage
        {
            get
            {
                return _infoBarMessage;
            }
            set
            {
                SetProperty(ref _infoBarMessage, value);
            }
        }
        public bool InfoBarShowDone
        {
            get
            {
                return _infoBarShowDone;
            }
            set
            {
                SetProperty(ref _infoBarShowDone, value);
            }
        }
        public bool InfoBarShowInfo
        {
            get
            {
                return _infoBarShowInfo;
            }
            set
            {
                SetProperty(ref _infoBarShowInfo, value);
            }
        }
        public bool InfoBarShowError
        {
            get
            {
                return _infoBarShowError;
            }
            set
            {
                SetProperty(ref _infoBarShowError, value);
            }
        }
        public string InfoBarBackground
        {
            get
            {
                return _infoBarBackground;
            }
            set
            {
                SetProperty(ref _infoBarBackground, value);
            }
        }
        /// <summary>
        /// Replaced as a whole by HandleLoadDetailCards only when the new card list is non-empty,
        /// so an empty result leaves the previous cards on screen.
        /// </summary>
        public ObservableCollection<ItemModel> LoadOrTripDetailCards
        {
            get
            {
                return _loadOrTripDetailCards;
            }
            set
            {
                SetProperty(ref _loadOrTripDetailCards, value);
            }
        }

        /// <summary>
        /// Set in GetPageData when the entity's details carry a non-null trailer number.
        /// </summary>
        public bool ShowTrailerNumber
        {
            get
            {
                return _showTrailerNumber;
            }
            set
            {
                SetProperty(ref _showTrailerNumber, value);
            }
        }

        /// <summary>
        /// Set in GetPageData only when ShowTrailerNumber came out false, so otherwise it keeps
        /// whatever value it had before.
        /// </summary>
        public bool ShowTrailerNumbers
        {
            get
            {
                return _showTrailerNumbers;
            }
            set
            {
                SetProperty(ref _showTrailerNumbers, value);
            }
        }

        #endregion Public properties
        public BottomAttachOptionsView BottomAttachmentsView
        {

            get
            {
                return _bottomAttachmentsView;
            }
            set
            {
                SetProperty(ref _bottomAttachmentsView, value);
            }
        }
        public bool ShowAttachOptions
        {
            get
            {
                return _showAttachOptions;
            }
            set
            {
                SetProperty(ref _showAttachOptions, value);
            }
        }

        public bool ShowPopup
        {
            get
            {
                return _showPopup;
            }
            set
            {
                SetProperty(ref _showPopup, value);
            }
        }

        public PopupFromBottom Popup
        {
            get
            {
                return _popup;
            }
            set
            {
                SetProperty(ref _popup, value);
            }
        }

        public string PageTitle
        {
            get
            {
                return _pageTitle;
            }
            set
            {
                SetProperty(ref _pageTitle, value);
            }
        }

        public string AttachmentsPageTitle
        {
            get
            {
                return _attachmentsPageTitle;
            }
            set
            {
                SetProperty(ref _attachmentsPageTitle, value);
            }
        }

        /// <summary>
        /// Holds the localized "Attachments: n" label built by GetTotalAttachmentsLabel.
        /// </summary>
        public string AttachmentsCount
        {
            get
            {
                return _attachmentsCount;
            }
            set
            {
                SetProperty(ref _attachmentsCount, value);
            }
        }

        public bool IsTripAttachmentPageRefreshing
        {
            get
            {
                return _isTripAttachmentPageRefreshing;
            }
            set
            {
                SetProperty(ref _isTripAttachmentPageRefreshing, value);
            }
        }

        public string DeclinePageTitle
        {
            get
            {
                return _declinePageTitle;
            }
            set
            {
                SetProperty(ref _declinePageTitle, value);
            }
        }

        public Entity LoadOrTripDetails
        {
            get
            {
                return _loadOrTripDetail;
            }
            set
            {
                SetProperty(ref _loadOrTripDetail, value);
            }
        }

        public List<StopLocation> StopLocations
        {
            get
            {
                return _stopLocations;
            }
            set
            {
                SetProperty(ref _stopLocations, value);
            }
        }

        /// <summary>
        /// Decided by SetBarView and forwarded to the decline and route map pages as a navigation
        /// parameter.
        /// </summary>
        public bool ShowEntityIdView
        {
            get
            {
                return _showEntityIdView;
            }
            set
            {
                SetProperty(ref _showEntityIdView, value);
            }
        }

        /// <summary>
        /// Holds the entity's total distance formatted by UserPreferencesHelper.GetDistanceUOM.
        /// </summary>
        public string TotalDistance
        {
            get
            {
                return _totalDistance;
            }
            set
            {
                SetProperty(ref _totalDistance, value);
            }
        }

        public ObservableCollection<DeclineReasonCodes> DeclineReasonCodes
        {
            get
            {
                return _declineReasonCodes;
            }
            set
            {
                SetProperty(ref _declineReasonCodes, value);
            }
        }

        /// <summary>
        /// Reading this property restyles the whole list: the entry equal to the selected reason
        /// gets the SkyBlueGradientColor background and the filled radio icon, and every other
        /// entry gets SurfaceColor and the empty icon.
        /// </summary>
        public DeclineReasonCodes SelectedReason
        {
            get
            {
                // With no reason selected, nothing is restyled and null is returned.
                if (_selectedReason != null)
                {
                    foreach (var item in DeclineReasonCodes)
                    {
                        item.BackgroundColor = _selectedReason.Equals(item) ?
                            GenericHelper.GetHexString((Color)Application.Current.Resources["SkyBlueGradientColor"])
                            : GenericHelper.GetHexString((Color)Application.Current.Resources["SurfaceColor"]);

                        item.IconPath = _selectedReason.Equals(item) ? ImageConstants.Radio_Filled :
                            ImageConstants.Radio_Empty;

                        // Raises the item's own change notification so its row picks up the new
                        // colour and icon.
                        item.OnPropertyChanged();
                    }
                }

                return _selectedReason;
            }
            // Raises the notification even when the same reason is set again, so the bound view
            // reads the getter and the restyling runs on every tap.
            set
            {
                if (_selectedReason != value)
                {
                    _selectedReason = value;
                }
                OnPropertyChanged("SelectedReason");
            }
        }

        /// <summary>
        /// The data access object is injected and kept for all remote calls made by this view
        /// model.
        /// </summary>
        public TripDetailsBaseViewModel(IHomePageDataAccess _homePageDataAccess)
        {
            homePageDataAccess = _homePageDataAccess;
        }

        /// <summary>
        /// Loads the attachments for the current entity into AttachmentsList, then rebuilds the
        /// count label from it.
        /// </summary>
        private async Task GetLoadOrTripAttachments()
        {
            IsBusy = true;
            // The entity type is sent to the service in upper case; if Config.CurrentLoadType
            // matches neither load nor trip, AttachmentsList is left as it was and only the label
            // is rebuilt.
            if (GenericHelper.AreEqual(Config.CurrentLoadType, AppConstants.Load))
            {
                AttachmentsList = await homePageDataAccess.GetEntityAttachments(Config.CurrentLoadOrTripId, AppConstants.Load.ToUpper());
            }
            else if (GenericHelper.AreEqual(Config.CurrentLoadType, AppConstants.Trip))
            {
                AttachmentsList = await homePageDataAccess.GetEntityAttachments(Config.CurrentLoadOrTripId, AppConstants.Trip.ToUpper());
            }
            GetTotalAttachmentsLabel(AttachmentsList);
            IsBusy = false;
        }

        /// <summary>
        /// Builds "&lt;localized Attachments&gt;: &lt;count&gt;"; for three items the result ends
        /// in ": 3", and a null list formats the count as empty text.
        /// </summary>
        private void GetTotalAttachmentsLabel(List<AttachmentDocumentModel> attachments)
        {
            AttachmentsCount = String.Format("{0}: {1}", TransportResource.Rx(AppStrings.Attachments), attachments?.Count);
        }

        /// <summary>
        /// Derives the attachments title from the words in PageTitle; the load word is tested
        /// first, and if neither word appears the title stays unchanged.
        /// </summary>
        public void SetAttachmentsPageTitle()
        {
            if (PageTitle?.Contains(TransportResource.Rx(AppStrings.Load)) == true)
            {
                AttachmentsPageTitle = TransportResource.Rx(AppStrings.Load) + " " + TransportResource.Rx(AppStrings.Attachments);
            }
            else if (PageTitle?.Contains(TransportResource.Rx(AppStrings.Trip)) == true)
            {
                AttachmentsPageTitle = TransportResource.Rx(AppStrings.Trip) + " " + TransportResource.Rx(AppStrings.Attachments);
            }
        }

        /// <summary>
        /// Deletes the checked attachments and then reloads the list, so the page shows what the
        /// server holds afterwards.
        /// </summary>
        public async Task DeleteSelectedAttachments()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            var attachmentsToDelete = new List<string>();

            // Only DocId values of items with IsChecked are sent; if none are checked, an empty
            // list is still passed to the delete call.
            foreach (var attachment in AttachmentsList)
            {
                if (attachment.IsChecked)
                {
                    attachmentsToDelete.Add(attachment.DocId);
                }
            }

            IsBusy = true;
            await homePageDataAccess.DeleteEntityAttachments(attachmentsToDelete);
            // The refresh checks connectivity again and clears IsBusy inside
            // GetLoadOrTripAttachments before this method clears it as well.
            await RefreshTheTripAttachmentsPage();
            IsBusy = false;
        }

        /// <summary>
        /// Wraps GetLoadOrTripAttachments with the refreshing flag so a pull-to-refresh spinner
        /// stops once the list is reloaded.
        /// </summary>
        public async Task RefreshTheTripAttachmentsPage()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsTripAttachmentPageRefreshing = true;
            await GetLoadOrTripAttachments();
            IsTripAttachmentPageRefreshing = false;
        }

        /// <summary>
        /// Sends the partially completed assignment update for the current entity and, when the
        /// server reports it complete, informs the driver and leaves the page.
        /// </summary>
        public async Task CheckIfAnyTasksPending()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            var response = await homePageDataAccess.UpdatePartiallyCompletedAssignment(
                Config.CurrentLoadOrTripId,
                Config.CurrentLoadType);

            if (response != null)
            {
                // A null response, a null data object or a false assignmentComplete all end the
                // method without any prompt.
                if (response.data?.assignmentComplete == true)
                {
                    // Only an OK button text is given; the second button text is null.
                    var result = await ShowYesOrNoAlert(
                        TransportResource.Rx(AppStrings.Status),
                        TransportResource.Rx(AppStrings.PendingTasksCompleted),
                        TransportResource.Rx(AppStrings.Ok),
                        null);

                    // Only a confirmed alert clears the partially completed flags and pops the
                    // page.
                    if (result)
                    {
                        GenericHelper.EnableOrDisable_PartiallyCompletedAssignment_Flags(false);
                        await App.navigationService.PopAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds PopUpList for the bottom popup from the current status, then creates a new
        /// PopupFromBottom over this view model.
        /// </summary>
        public void LoadMorePopup()
        {
            PopUpList = new List<PopupListItem>();

            // "My assignments" is added first in every case, so it always leads the menu.
            var myAssignmentListItem = new PopupListItem
            {
                IconResource = ImageConstants.MyTripsIcon,
                Name = TransportResource.Rx(AppStrings.My_Assignments)
            };
            myAssignmentListItem.Clicked += MyAssignmentsListItem_Clicked;
            PopUpList.Add(myAssignmentListItem);

            // Accepted entities get decline, view attachments and add attachment; offered entities
            // get only view attachments; any other status gets both attachment actions only when
            // attachments may be edited or the driver is on duty.
            if (Config.CurrentLoadStatus == AppConstants.Status_Accepted)
            {
                var declineListItem = new PopupListItem
                {
                    IconResource = ImageConstants.ThumbsDownIcon,
                    Name = TransportResource.Rx(AppStrings.TripDetail_Popup_Decline)
                };
                declineListItem.Clicked += DeclineListItem_Clicked;

                var attachmentsListItem = new PopupListItem
                {
                    IconResource = ImageConstants.AttachmentsIcon,
                    Name = TransportResource.Rx(AppStrings.TripDetail_Popup_Attachments)
                };
                attachmentsListItem.Clicked += AttachmentsListItem_Clicked;

                var addAttachmentsListItem = new PopupListItem
                {
                    IconResource = ImageConstants.AddAttachmentIcon,
                    Name = TransportResource.Rx(AppStrings.TripDetail_Popup_AddAttachment)
                };
                addAttachmentsListItem.Clicked += AddAttachmentsListItem_Clicked;

                // Decline is left out for the entity the driver is currently on duty for.
                if (Config.OnDutyLoadOrTripId != Config.CurrentLoadOrTripId)
                {
                    PopUpList.Add(declineListItem);
                }
                PopUpList.Add(attachmentsListItem);
                PopUpList.Add(addAttachmentsListItem);
            }
            else if (Config.CurrentLoadStatus == AppConstants.Status_Offered)
            {
                var attachmentsListItem = new PopupListItem
                {
                    IconResource = ImageConstants.AttachmentsIcon,
                    Name = TransportResource.Rx(AppStrings.TripDetail_Popup_Attachments)
                };
                attachmentsListItem.Clicked += AttachmentsListItem_Clicked;
                PopUpList.Add(attachmentsListItem);
            }
            else if ((Config.CanEditAttachments || App.IsDriverOnDuty))
            {
                var attachmentsListItem = new PopupListItem
                {
                    IconResource = ImageConstants.AttachmentsIcon,
                    Name = TransportResource.Rx(AppStrings.TripDetail_Popup_Attachments)
                };
                attachmentsListItem.Clicked += AttachmentsListItem_Clicked;

                var addAttachmentsListItem = new PopupListItem
                {
                    IconResource = ImageConstants.AddAttachmentIcon,
                    Name = TransportResource.Rx(AppStrings.TripDetail_Popup_AddAttachment)
                };
                addAttachmentsListItem.Clicked += AddAttachmentsListItem_Clicked;

                PopUpList.Add(attachmentsListItem);
                PopUpList.Add(addAttachmentsListItem);
            }

            // Created after PopUpList is complete and given this view model; a fresh popup and
            // close handler replace the earlier ones on each call.
            Popup = new PopupFromBottom(this);
            Popup.CloseIconClicked += CloseIconClicked;
        }

        /// <summary>
        /// Hides the "more" popup first so only the attach options panel is visible.
        /// </summary>
        private void AddAttachmentsListItem_Clicked(object sender, EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
            ShowAttachOptions = true;
        }

        /// <summary>
        /// Pushes the attachments page and hands it this view model, so it shares AttachmentsList
        /// and the refresh and delete methods.
        /// </summary>
        private async void AttachmentsListItem_Clicked(object sender, EventArgs e)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            if (ShowPopup)
            {
                ShowPopup = false;
            }

            var tripAttachmentsPage = IocHelper.Resolve<TripAttachmentsPage>();
            // EntityType is passed as AttachmentEntityType.TRIP whatever the current entity type
            // is.
            var parameters = new Dictionary<string, object>
            {
                { "EntityViewModel", this },
                { "EntityType", AttachmentEntityType.TRIP }
            };
            await App.navigationService.PushAsync(tripAttachmentsPage, parameters);
        }

        /// <summary>
        /// Closes the popup and opens the decline page; connectivity is checked here and again
        /// inside NavigateToDeclineAssignmentPage.
        /// </summary>
        private async void DeclineListItem_Clicked(object sender, EventArgs e)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            if (ShowPopup)
            {
                ShowPopup = false;
            }

            await NavigateToDeclineAssignmentPage();
        }

        /// <summary>
        /// The decline page receives the entity, its title, the id bar flag and the total distance
        /// as navigation parameters rather than reloading them.
        /// </summary>
        private async Task NavigateToDeclineAssignmentPage()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            // The decline page is created directly, unlike the attachments and route map pages,
            // which are resolved through IocHelper.
            var tripDeclinePage = new DeclineAssignmentPage();
            var parameters = new Dictionary<string, object>
            {
                { "LoadOrTripDetails", LoadOrTripDetails },
                { "DeclinePageTitle", DeclinePageTitle },
                { "ShowEntityIdView", ShowEntityIdView },
                { "TotalDistance", TotalDistance }
            };
            await App.navigationService.PushAsync(tripDeclinePage, parameters);
        }

        /// <summary>
        /// Subscribed to the popup built by LoadMorePopup; it only hides the popup.
        /// </summary>
        private void CloseIconClicked(object sender, EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
        }

        /// <summary>
        /// Closes the popup, then clears the navigation stack back to the landing page.
        /// </summary>
        private async void MyAssignmentsListItem_Clicked(object sender, EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
            await NavigationHelper.RemoveAllPages_And_NavigateToLandingPage();
        }

        /// <summary>
        /// Re-enables the map icon; until this runs, OnMapIconClicked navigates no more than once.
        /// </summary>
        public void ResetMapTapsCountToZero()
        {
            mapIconTapCount = 0;
        }

        public void OnSelectTapped()
        {
        }

        /// <summary>
        /// Shows one line per entry of TrailerNumbers, "&lt;Load&gt; &lt;id&gt; - &lt;trailer&gt;",
        /// with the localized error text for a null trailer; for two entries the alert body has two
        /// lines.
        /// </summary>
        public void OnViewAllClicked()
        {
            var sb = new StringBuilder();
            // With no entity loaded, no alert is shown.
            if (LoadOrTripDetails != null)
            {
                foreach (var item in LoadOrTripDetails.TrailerNumbers)
                {
                    sb.Append(TransportResource.Rx(AppStrings.Load) + " " + item.LoadId + " - "
                        + (item.TrailerNumber ?? TransportResource.Rx(AppStrings.TripDetail_TrailerNumbersPopupError)) + "\n");
                }
                ShowAlert(TransportResource.Rx(AppStrings.TripDetail_TrailerNumbersPopupTitle),
                    sb.ToString(),
                    TransportResource.Rx(AppStrings.Ok));
            }
        }

        /// <summary>
        /// Opens the route map page once per reset of mapIconTapCount, with the current entity,
        /// stop locations, id bar flag and distance.
        /// </summary>
        public async void OnMapIconClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            // The counter is raised before the await, so a second tap made while the page is being
            // pushed already sees 2 and returns.
            mapIconTapCount++;
            if (mapIconTapCount > 1)
            {
                return;
            }

            var routeMapPage = IocHelper.Resolve<RouteMapPage>();
            var parameters = new Dictionary<string, object>
            {
                { "LoadOrTripDetails", LoadOrTripDetails },
                { "StopLocations", StopLocations },
                { "ShowEntityIdView", ShowEntityIdView },
                { "TotalDistance", TotalDistance }
            };
            await App.navigationService.PushAsync(routeMapPage, parameters);
            // Set back to 1 after navigation so the icon stays inactive until
            // ResetMapTapsCountToZero is called.
            mapIconTapCount = 1;
        }

        /// <summary>
        /// Fetches stop coordinates by load id or trip id and also stores them in
        /// Config.CurrentLoadStopLocations for use outside this view model.
        /// </summary>
        public async Task GetStopLocationCoOrdiantes()
        {
            try
            {
                if (GenericHelper.AreEqual(Config.CurrentLoadType, AppConstants.Load))
                {
                    // LoadOrTripDetails must already be set; GetPageData does that.
                    StopLocations = await homePageDataAccess.GetStopLocationsForLoad(LoadOrTripDetails.LoadID);
                }
                else if (GenericHelper.AreEqual(Config.CurrentLoadType, AppConstants.Trip))
                {
                    StopLocations = await homePageDataAccess.GetStopLocationsForTrip(LoadOrTripDetails.TripID);
                }

                // Reached only when the fetch succeeds; if the type matches neither load nor trip,
                // the existing StopLocations are copied as they are.
                Config.CurrentLoadStopLocations = StopLocations;
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers continue with the previous stop
                // locations.
                GenericHelper.LogExceptionInAppCenter(ex);
            }
        }
        /// <summary>
        /// Hides the entity id bar only when the driver is on duty and this entity is the on-duty
        /// one; in every other case the bar is shown.
        /// </summary>
        public void SetBarView()
        {
            if (ShowOnDutyBarView)
            {
                if (Config.CurrentLoadOrTripId != Config.OnDutyLoadOrTripId)
                {
                    ShowEntityIdView = true;
                }
                else
                {
                    ShowEntityIdView = false;
                }
            }
            else
            {
                ShowEntityIdView = true;
            }
        }

        /// <summary>
        /// Turns the entity's EntityDetails into LoadOrTripDetailCards; a missing entity, missing
        /// details or an empty card list leaves the current cards untouched.
        /// </summary>
        public void HandleLoadDetailCards()
        {
            if (LoadOrTripDetails != null && LoadOrTripDetails.EntityDetails != null)
            {
                var cardsList = GetLoadOrTripDetailCardList(LoadOrTripDetails.EntityDetails);

                if (cardsList != null && cardsList.Count > 0)
                {
                    LoadOrTripDetailCards = new ObservableCollection<ItemModel>(cardsList);
                }
            }
        }

        /// <summary>
        /// Builds detail cards in the order given by a comma-separated server option string chosen
        /// by entity type; it always returns a list, which is empty for null input.
        /// </summary>
        public List<ItemModel> GetLoadOrTripDetailCardList(LoadDetails loadOrTripDetails)
        {
            var list = new List<ItemModel>();
            if (loadOrTripDetails != null)
            {
                try
                {
                    string detailOptions = string.Empty;
                    if (GenericHelper.AreEqual(Config.CurrentLoadType, AppConstants.Load))
                    {
                        detailOptions = App.UserPersonaData?.ServerParameters?.LOAD_HEADER_DETAIL_OPTIONS;
                    }
                    else if (GenericHelper.AreEqual(Config.CurrentLoadType, AppConstants.Trip))
                    {
                        detailOptions = App.UserPersonaData?.ServerParameters?.TRIP_HEADER_DETAIL_OPTIONS;
                    }

                    if (!string.IsNullOrWhiteSpace(detailOptions))
                    {
                        // Each comma-separated token becomes a candidate card name; unknown tokens
                        // add nothing, and a name listed twice yields two cards.
                        var detailTypesList = detailOptions.Split(',').ToList();
                        if (detailTypesList != null && detailTypesList.Count > 0)
                        {
                            foreach (var detailTypeItem in detailTypesList)
                            {
                                // AppConstants.Space is replaced by AppConstants.Empty and the
                                // result is upper-cased before comparing with the enum names, so
                                // "commodity" matches COMMODITY.
                                var detailType = detailTypeItem.Replace(AppConstants.Space, AppConstants.Empty).ToUpper();
                                if (detailType == LoadDetailType.COMMODITY.ToString())
                                {
                                    list.Add(new ItemModel { Name = TransportResource.Rx(AppStrings.Commodity), Value = loadOrTripDetails.Commodity });
                                }
                                if (detailType == LoadDetailType.TOTAL_PALLETS.ToString())
                                {
                                    list.Add(new ItemModel { Name = TransportResource.Rx(AppStrings.Pallets), Value = loadOrTripDetails.Pallets });
                                }
                                if (detailType == LoadDetailType.TOTAL_PIECES.ToString())
                                {
                                    list.Add(new ItemModel { Name = TransportResource.Rx(AppStrings.Pieces), Value = loadOrTripDetails.Pieces });
                                }
                                if (detailType == LoadDetailType.WEIGHT.ToString())
                                {
                                    list.Add(new ItemModel { Name = TransportResource.Rx(AppStrings.TripDetail_Weight), Value = loadOrTripDetails.DisplayWeight });
                                }
                                if (detailType == LoadDetailType.TOTAL_SHIPMENTS.ToString())
                                {
                                    list.Add(new ItemModel { Name = TransportResource.Rx(AppStrings.Shipments), Value = loadOrTripDetails.NoOfShipments });
                                }
                                if (detailType == LoadDetailType.VOLUME.ToString())
                                {
                                    list.Add(new ItemModel { Name = TransportResource.Rx(AppStrings.Volume), Value = loadOrTripDetails.Volume });
                                }
                                if (detailType == LoadDetailType.UNLOADED_DISTANCE.ToString())
                                {
                                    list.Add(new ItemModel { Name = TransportResource.Rx(AppStrings.Unloaded_Distance), Value = loadOrTripDetails.DisplayUnloadedDistance });
                                }
                                if (detailType == LoadDetailType.OUT_OF_ROUTE_DISTANCE.ToString())
                                {
                                    list.Add(new ItemModel { Name = TransportResource.Rx(AppStrings.OutOfRoute_Distance), Value = loadOrTripDetails.DisplayOutOfRouteDistance });
                                }
                                if (detailType == LoadDetailType.TRACTOR_EQUIPMENT_TYPE.ToString())
                                {
                                    list.Add(new ItemModel { Name = TransportResource.Rx(AppStrings.Tractor_EquipmentType), Value = loadOrTripDetails.TractorEquipmentType });
                                }
                                // The trailer equipment type and tractor number cards are added
                                // only for loads; for trips those tokens are ignored.
                                if (GenericHelper.AreEqual(Config.CurrentLoadType, AppConstants.Load))
                                {
                                    if (detailType == LoadDetailType.TRAILER_EQUIPMENT_TYPE.ToString())
                                    {
                                        list.Add(new ItemModel { Name = TransportResource.Rx(AppStrings.Trailer_EquipmentType), Value = loadOrTripDetails.TrailerEquipmentType });
                                    }
                                    if (detailType == LoadDetailType.TRACTOR_NUMBER.ToString())
                                    {
                                        list.Add(new ItemModel { Name = TransportResource.Rx(AppStrings.Tractor_Number), Value = loadOrTripDetails.TrailerNumber });
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        list.Add(new ItemModel { Name = TransportResource.Rx(AppStrings.Pallets), Value = loadOrTripDetails.NoOfShipments });
                        list.Add(new ItemModel { Name = TransportResource.Rx(AppStrings.Pieces), Value = loadOrTripDetails.DisplayWeight });
                        list.Add(new ItemModel { Name = TransportResource.Rx(AppStrings.TripDetail_Weight), Value = loadOrTripDetails.Pallets });
                        list.Add(new ItemModel { Name = TransportResource.Rx(AppStrings.Unloaded_Distance), Value = loadOrTripDetails.Pieces });
                    }
                }
                catch (Exception ex)
                {
                    // An exception stops the loop; cards built before it are still returned.
                    _logWriter.LogException(ex);
                }
            }

            return list;
        }

        /// <summary>
        /// This method generates some unique automation ids for the stops loaded.
        /// These id are used for the UI testing of multi stop card view. 
        /// </summary>
        /// <param name="stops">Takes the stops list as a input parameter</param>
        public void SetAutomaationIdsToStops(List<Stop> stops)
        {
            // Numbering starts at 1 and follows list order, so the second stop gets "AID_Stop2",
            // "AID_StopName2" and so on.
            var itemId = 1;
            foreach (var stop in stops)
            {
                stop.StopCardAutomationId = "AID_Stop" + itemId.ToString();
                stop.StopHasDockCommitAutomationId = "AID_StopHasDC" + itemId.ToString();
                stop.StopInitialAutomationId = "AID_StopInitial" + itemId.ToString();
                stop.StopLocationAutomationId = "AID_StopLocation" + itemId.ToString();
                stop.StopNameAutomationId = "AID_StopName" + itemId.ToString();
                stop.StopNextIconAutomationId = "AID_StopNextIcon" + itemId.ToString();
                stop.StopRequiresDockCommitAutomationId = "AID_StopRequiresDC" + itemId.ToString();
                itemId++;
            }
        }
        /// <summary>
        /// Sets CurrentTrailerNumber from the load's own details, or from the first trip entry with
        /// a non-null trailer number.
        /// </summary>
        public void GetCurrentTrailerNumber()
        {
            if (GenericHelper.AreEqual(Config.CurrentLoadType, AppConstants.Load))
            {
                var trailerNumber = LoadOrTripDetails?.EntityDetails?.TrailerNumber;
                // For a load, a null trailer number is stored as null with no placeholder.
                CurrentTrailerNumber = trailerNumber;
            }
            else
            {
                // For trip, we have to show the first load's trailer number
                var trailerNumber = LoadOrTripDetails.TrailerNumbers?.FirstOrDefault(x => x.TrailerNumber != null)?.TrailerNumber;
                // An empty string on that first non-null entry also falls through to the "-----"
                // placeholder, because FirstOrDefault only skips null values.
                if (!string.IsNullOrEmpty(trailerNumber))
                {
                    CurrentTrailerNumber = trailerNumber;
                }
                else
                {
                    CurrentTrailerNumber = "-----";
                }
            }
        }

        /// <summary>
        /// Fetches the entity from the server when connected, or builds it from local data when
        /// offline; any type not equal to AppStrings.Load is treated as a trip.
        /// </summary>
        public async Task<Entity> GetLoadOrTripDetailsById()
        {
            // Starts as an empty Entity, which is what callers get back if the fetch throws,
            // because response is only replaced after a call completes.
            var response = new Entity();
            try
            {
                IsBusy = true;
                if (GenericHelper.AreEqual(Config.CurrentLoadType, AppStrings.Load))
                {
                    if (App.IsConnected)
                    {
                        response = await homePageDataAccess.GetLoadDetailsByLoadID(Config.CurrentLoadOrTripId);
                    }
                    else
                    {
                        response = GetEntityDetails_Offline(LoadType.Load);
                    }
                }
                else
                {
                    if (App.IsConnected)
                    {
                        response = await homePageDataAccess.GetTripDetailsByTripID(Config.CurrentLoadOrTripId);
                    }
                    else
                    {
                        response = GetEntityDetails_Offline(LoadType.Trip);
                    }
                }
            }
            catch (Exception ex)
            {
                _logWriter?.LogException(ex);
            }
            // Placed after the catch so IsBusy is cleared whether or not the fetch failed.
            IsBusy = false;
            return response;
        }
        /// <summary>
        /// Creates a new attach options view for the current entity type and id and wires its close
        /// icon to hide ShowAttachOptions.
        /// </summary>
        public void GetBottomAttachmentsPopup()
        {
            BottomAttachOptionsView view;
            if (GenericHelper.AreEqual(Config.CurrentLoadType, AppStrings.Load))
            {
                view = new BottomAttachOptionsView(AttachmentEntityType.LOAD, Config.CurrentLoadOrTripId);
            }
            else
            {
                view = new BottomAttachOptionsView(AttachmentEntityType.TRIP, Config.CurrentLoadOrTripId);
            }
            view.CloseIconClicked += BottomAttachOptionsView_CloseIconClicked;
            BottomAttachmentsView = view;
        }

        private void BottomAttachOptionsView_CloseIconClicked(object sender, EventArgs e)
        {
            ShowAttachOptions = false;
        }

        /// <summary>
        /// Applies a fetched entity to the page: it stores the entity in Config and in
        /// LoadOrTripDetails first, because the card, trailer number and stop steps that follow
        /// read it from there.
        /// </summary>
        protected void GetPageData(Entity result)
        {
            Config.CurrentLoadOrTrip = LoadOrTripDetails = result;
            HandleLoadDetailCards();
            WeightTitle = TransportResource.Rx(AppStrings.TripDetail_Weight) + " (" + App.UserPersonaData?.WeightUom + ")";
            // LoadOrTripDetails is dereferenced without a null check, so result must not be null
            // here.
            TotalDistance = UserPreferencesHelper.GetDistanceUOM(LoadOrTripDetails.TotalDistance);
            // The assignments sit inside the condition with short-circuit evaluation: when the
            // details carry a trailer number, ShowTrailerNumber becomes true and
            // ShowTrailerNumbers is not evaluated; otherwise ShowTrailerNumbers is computed, and
            // the trailer number is fetched when either is true.
            if ((ShowTrailerNumber = LoadOrTripDetails?.EntityDetails?.TrailerNumber != null) || (ShowTrailerNumbers = ShowTraillerNumbersInTrip())) { GetCurrentTrailerNumber(); }
            // Stop automation ids are assigned last, on the stops of the entity just stored.
            SetAutomaationIdsToStops(LoadOrTripDetails.Stops);
        }

        /// <summary>
        /// Returns true as soon as any TrailerNumbers entry has a non-empty trailer number; a null
        /// list or entries that are all empty give false.
        /// </summary>
        private bool ShowTraillerNumbersInTrip()
        {

            if (LoadOrTripDetails?.TrailerNumbers != null)
            {
                foreach (var item in LoadOrTripDetails?.TrailerNumbers)
                {
                    if (!string.IsNullOrEmpty(item.TrailerNumber))
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return false;
            }


        }
    }
}
