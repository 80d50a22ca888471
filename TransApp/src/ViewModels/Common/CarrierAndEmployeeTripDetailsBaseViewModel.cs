/*
 * Drives a carrier or employee trip-details screen by copying values from the inherited
 * CarrierDataModel into view-bound properties: header, driver, tractor, operational status and
 * accept/decline visibility. Most Handle* methods read CarrierDataModel without checking it for
 * null, so it must be loaded before they run. Driver pictures are fetched in the background and
 * applied later on the main thread. Loads can be checked for declining, and the Cancel/Submit
 * buttons are shown only when the checked loads end the list. It also shows trailer numbers in an
 * alert and toggles the More popup and the bottom attachments panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.HomePage;
using TransApp.Utility;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    public class CarrierAndEmployeeTripDetailsBaseViewModel : CarrierAndEmployeeDetailsBaseViewModel
    {
        #region Properties

        public string _acceptedOrTenderedTrip;
        public string _tripOperationalStatus;
        protected string _loadOrTripId;

        /// <summary>
        /// Backing field for the Cancel/Submit bar; OnLoadCheckedOrUnchecked sets it and
        /// OnCancelClicked clears it.
        /// </summary>
        private bool _isCancelSubmitButtonsVisible;
        public bool IsCancelSubmitButtonsVisible
        {
            get
            {
                return _isCancelSubmitButtonsVisible;
            }
            set
            {
                SetProperty(ref _isCancelSubmitButtonsVisible, value);
            }
        }

        public Action KebabInitAction { get; set; }

        #endregion Properties

        #region Commands

        /// <summary>
        /// Commands have protected setters. The constructor assigns only IOnTrailerArrowClicked,
        /// CancelClickCommand, LoadSelectedCommand and NavBarMoreClicked; the rest stay null here
        /// unless a derived class assigns them.
        /// </summary>
        public TrackCommand<Button> DeclineClicked { get; protected set; }
        public TrackCommand<Button> AcceptClicked { get; protected set; }
        public TrackCommand<List<Driver>> DriverInfoArrowTapped { get; protected set; }
        public TrackCommand<Stop> IOnStopItemClicked { get; protected set; }
        public TrackCommand RouteMapIconClicked { get; protected set; }
        public TrackCommand ITractorEditClicked { get; protected set; }
        public TrackCommand IDeclineClicked { get; protected set; }
        public TrackCommand IAcceptedClicked { get; protected set; }
        public TrackCommand RejectClicked { get; protected set; }

        public TrackCommand<object> IOnTrailerArrowClicked { get; protected set; }
        public TrackCommand<Load> IOnFreightChargeClicked { get; protected set; }

        public TrackCommand RefreshPageCommand { get; protected set; }
        public TrackCommand CancelClickCommand { get; protected set; }
        public TrackCommand SubmitClickCommand { get; protected set; }

        //commnad added for trip tendering
        public TrackCommand<Load> LoadSelectedCommand { get; protected set; }
        public TrackCommand NavBarMoreClicked { get; protected set; }

        #endregion Commands

        /// <summary>
        /// Starting state: main layout shown, no-data view hidden, and both the attachments panel
        /// and the More popup closed.
        /// </summary>
        public CarrierAndEmployeeTripDetailsBaseViewModel()
        {
            ShowBottomAttachmentsView = false;
            IsMainLayoutVisible = true;
            IsNoDataVisible = false;
            IOnTrailerArrowClicked = new TrackCommand<object>(this, OnTrailerArrowClicked);
            CancelClickCommand = new TrackCommand(this, OnCancelClicked);
            LoadSelectedCommand = new TrackCommand<Load>(this, OnLoadCheckedOrUnchecked);
            NavBarMoreClicked = new TrackCommand(this, OnNavBarMoreClicked);
            ShowPopup = false;
        }

        #region Initializing Methods

        /// <summary>
        /// Returns before any picture arrives. For each load with at least one driver, a separate
        /// task fetches the first driver's picture by DricerCD. A failed fetch is logged and leaves
        /// that load's picture as it was.
        /// </summary>
        protected void UpdateLoadDriverImages()
        {
            if (CarrierDataModel != null && CarrierDataModel.Loads != null)
            {
                foreach (var item in CarrierDataModel.Loads)
                {
                    if (item.Drivers != null && item.Drivers.Count > 0)
                    {
                        // The task is not awaited, so the fetches run independently and may finish
                        // in any order.
                        Task.Run(async () =>
                        {
                            try
                            {
                                var bytesData = await _userProfileDataAcess.GetUserPic(item.Drivers[0].DricerCD);
                                // The assignment is posted to the main thread because the fetch
                                // completes on a background thread.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    // A null or empty array is skipped, so no image is built
                                    // from it.
                                    if (bytesData != null && bytesData.Length != 0)
                                    {
                                        // The factory makes a new MemoryStream over the same bytes
                                        // on every call, so the image can be read again.
                                        var driverPic = ImageSource.FromStream(() => new MemoryStream(bytesData));
                                        item.DriverPic = driverPic;
                                    }
                                });
                            }
                            catch (Exception exception)
                            {
                                _logWriter.LogException(exception);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// A null or empty list does nothing; otherwise each load's Stops are passed to
        /// SetAutomationIdsToStops.
        /// </summary>
        protected void UpdateAutomationID(List<Load> loads)
        {

            if (loads != null && loads.Any())
            {
                foreach (Load load in loads)
                {
                    SetAutomationIdsToStops(load.Stops);
                }
            }

        }

        /// <summary>
        /// Rebuilds each load's detail cards from its LoadDetails. When the built list is null or
        /// empty, that load keeps its existing LoadDetailCards.
        /// </summary>
        protected void HandleLoadDetailCards()
        {
            if (CarrierDataModel.Loads != null && CarrierDataModel.Loads.Count > 0)
            {
                foreach (var load in CarrierDataModel.Loads)
                {
                    var loadDetailList = GetLoadDetailCardList(load.LoadDetails);
                    if (loadDetailList != null && loadDetailList.Count > 0)
                    {
                        load.LoadDetailCards = new ObservableCollection<ItemModel>(loadDetailList);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the trip-level tender flag onto every load so that each load carries it.
        /// </summary>
        protected void UpdateTenderAccRejFlagForLoad()
        {
            if (CarrierDataModel.Loads != null && CarrierDataModel.Loads.Count > 0)
            {
                foreach (Load load in CarrierDataModel.Loads)
                {
                    load.TenderAcceptRejectTripLvlOnly = CarrierDataModel.TenderAcceptRejectTripLevelOnly;
                }
            }
        }

        /// <summary>
        /// Empty source values leave the current property untouched, but CarrierDescription is
        /// always overwritten, even with null.
        /// </summary>
        protected void HandleHeaderInfo()
        {
            if (!string.IsNullOrEmpty(CarrierDataModel.ConvertedTenderResponseByDate))
            {
                TenderResponseByDateAndTime = CarrierDataModel.ConvertedTenderResponseByDate;
            }

            if (!string.IsNullOrEmpty(CarrierDataModel.TripID))
            {
                // The trip ID is written to both global Config values so they stay equal.
                Config.CurrentLoadOrTrip.TripID = CarrierDataModel.TripID;
                Config.CurrentLoadOrTripId = CarrierDataModel.TripID;
            }

            if (!string.IsNullOrEmpty(CarrierDataModel.TotalDistance))
            {
                // The raw distance is converted to the user's preferred distance unit.
                TotalDistance = UserPreferencesHelper.GetDistanceUOM(CarrierDataModel.TotalDistance);
            }

            CarrierDescription = CarrierDataModel.CarrierDescription;
        }

        /// <summary>
        /// The first driver becomes the active one, and more than one driver sets
        /// IsMoreDriversExist. Example: three drivers with a named first driver gives
        /// IsMoreDriversExist true and IsDriverWithInfoVisible true. If that first name is empty,
        /// HandleDriverNameChange clears IsMoreDriversExist again. A null Drivers list leaves
        /// ActiveDriverImage unchanged.
        /// </summary>
        protected void HandleDriverInfo()
        {
            IsMoreDriversExist = false;
            ActiveDriverName = string.Empty;
            if (CarrierDataModel.Drivers != null)
            {
                if (CarrierDataModel.Drivers.Count > 0)
                {
                    if (CarrierDataModel.Drivers.Count > 1)
                    {
                        IsMoreDriversExist = true;
                    }
                    else
                    {
                        IsMoreDriversExist = false;
                    }

                    var driver = CarrierDataModel.Drivers[0];
                    if (driver != null)
                    {
                        ActiveDriverName = driver.DriverName;
                        // The placeholder icon and initials are set before UpdateDriverImage is
                        // called with the driver code.
                        ActiveDriverImage = ImageConstants.ProfileIcon;
                        DriverImageText = GenericHelper.GetDriverImageText(ActiveDriverName);
                        UpdateDriverImage(driver.DricerCD);
                    }
                    else
                    {
                        ActiveDriverName = string.Empty;
                        ActiveDriverImage = ImageConstants.ProfileIcon;
                    }
                }
                else
                {
                    ActiveDriverName = string.Empty;
                    ActiveDriverImage = ImageConstants.ProfileIcon;
                }
            }
            HandleDriverNameChange();
        }

        /// <summary>
        /// An empty name also clears IsMoreDriversExist, so the more-drivers indicator never shows
        /// without an active driver name.
        /// </summary>
        protected void HandleDriverNameChange()
        {
            if (!string.IsNullOrEmpty(ActiveDriverName))
            {
                IsDriverWithInfoVisible = true;
            }
            else
            {
                IsDriverWithInfoVisible = false;
                IsMoreDriversExist = false;
            }
        }

        /// <summary>
        /// Visibility depends on TripOperationalStatus, but the text shown is
        /// TranslatedLoadOperationalStatus. When the status is null, MainOperationalStatus keeps
        /// its old value and is only hidden.
        /// </summary>
        protected void HandleOperationalStatusInfo()
        {
            if (CarrierDataModel.TripOperationalStatus != null)
            {
                MainOperationalStatus = CarrierDataModel.TranslatedLoadOperationalStatus;
                IsOperationalStatusVisible = true;
            }
            else
            {
                IsOperationalStatusVisible = false;
            }
        }

        /// <summary>
        /// Null or empty becomes string.Empty, so TractorNumber is never null after this method.
        /// </summary>
        protected void HandleTractorNumber()
        {
            if (!string.IsNullOrEmpty(CarrierDataModel.TractorNumber))
            {
                TractorNumber = CarrierDataModel.TractorNumber;
            }
            else
            {
                TractorNumber = string.Empty;
            }
            HandleTractorNumberChange();
        }

        protected void HandleTractorNumberChange()
        {
            if (!string.IsNullOrEmpty(TractorNumber))
            {
                IsTractorWithInfoVisible = true;
            }
            else
            {
                IsTractorWithInfoVisible = false;
            }
        }

        /// <summary>
        /// Editing is offered only when no driver is assigned and the first load's status maps to
        /// TenderAccepted. With no loads, a null status is passed to GetLoadStatus.
        /// </summary>
        protected void HandleEditTractorNumber()
        {
            var isDriverExist = CarrierDataModel.Drivers != null && CarrierDataModel.Drivers.Count > 0;

            // Check the main object's load operational status
            var loadOperationalStatus = CarrierDataModel?.Loads?.FirstOrDefault()?.LoadOperationalStatus;
            var isLoadStatus = GetLoadStatus(loadOperationalStatus);

            IsTractorEditVisible = (
                !isDriverExist
                && isLoadStatus == CarrierLoadStatus.TenderAccepted
                );
        }

        /// <summary>
        /// The flag is compared to "true" without regard to case. A null flag leaves both
        /// visibility values unchanged. The respond bar shows only together with the accept/decline
        /// buttons and a non-empty response-by date.
        /// </summary>
        protected void HandleResponseAndAcceptDecline()
        {

            if (CarrierDataModel.DisplayAcceptRejectButtons != null)
            {
                if (CarrierDataModel.DisplayAcceptRejectButtons.ToLower().Equals("true"))
                {
                    IsBottomAcceptDeclineViewVisible = true;
                    if (!string.IsNullOrEmpty(CarrierDataModel.TenderResponseByDate))
                    {
                        IsRespondBarVisisble = true;
                    }
                    else
                    {
                        IsRespondBarVisisble = false;
                    }
                }
                else
                {
                    IsBottomAcceptDeclineViewVisible = false;
                    IsRespondBarVisisble = false;
                }
            }

        }

        #endregion Initializing Methods

        #region Accept Decline Clicked

        /// <summary>
        /// Unchecks every load in selection mode, takes it out of selection mode, and hides
        /// Cancel/Submit. The loads are listed first, so the flags change on a fixed set.
        /// </summary>
        protected void OnCancelClicked()
        {
            if (CarrierDataModel != null)
            {
                foreach (var item in CarrierDataModel.Loads.Where(x => x.IsSelectionModeEnabled).ToList())
                {
                    item.IsChecked = false;
                    item.IsSelectionModeEnabled = false;
                }

                IsCancelSubmitButtonsVisible = false;
            }
        }

        /// <summary>
        /// Does nothing unless the tapped load is in selection mode. For trip-level tenders, every
        /// decline-enabled trip-level load is toggled together, so the trip is checked as a group.
        /// Otherwise only the tapped load toggles.
        /// </summary>
        protected void OnLoadCheckedOrUnchecked(Load selectedLoad)
        {
            if (selectedLoad.IsSelectionModeEnabled)
            {
                //Tender Level is TRIP and DeclineEnabled flag is YES
                if (selectedLoad.LoadTenderedLevel == TenderedLevel.TRIP.ToString())
                {
                    foreach (var item in CarrierDataModel.Loads.Where(x => x.IsDeclineCheckboxEnabled == "YES" && x.LoadTenderedLevel == TenderedLevel.TRIP.ToString()).ToList())
                    {
                        item.IsChecked = !item.IsChecked;
                    }
                }
                else
                {
                    selectedLoad.IsChecked = !selectedLoad.IsChecked;
                }

                var LoadDiff = CarrierDataModel.Loads.Where(x => x.IsDeclineCheckboxEnabled == "YES").ToList();//to handle different load with same id from different trip
                var checkedLoad = LoadDiff.FirstOrDefault(x => x.IsChecked);
                // Buttons show when the checked decline-enabled loads form a run at the end of the
                // list. For loads A, B, C: checking only C gives index 2, which equals Count-1, so
                // the buttons show. Checking B and C gives true. Checking A and C stops at
                // unchecked B, so false. With nothing checked, IndexOf returns -1 and Skip(0)
                // tests every load, giving false.
                var indexOfCheckedLoad = LoadDiff.IndexOf(checkedLoad);
                if (indexOfCheckedLoad == LoadDiff.Count - 1)
                {
                    IsCancelSubmitButtonsVisible = true;
                }
                else
                {

                    var isCheckAll = LoadDiff.Skip(indexOfCheckedLoad + 1).ToList().All(x => x.IsChecked);
                    IsCancelSubmitButtonsVisible = isCheckAll;
                }
            }
        }

        #endregion Accept Decline Clicked

        #region for TenderAcceptDeclineCS

        /// <summary>
        /// Anything that is not a Load becomes null, so OnViewAllClicked shows nothing.
        /// </summary>
        protected void OnTrailerArrowClicked(object obj)
        {
            var loads = obj as Load;
            OnViewAllClicked(loads);
        }

        /// <summary>
        /// Builds one line per entry, "Load &lt;id&gt; - &lt;trailer&gt;", using localized fallback
        /// text when TrailerNumber is null. The alert is shown only when TrailerNumbers is
        /// non-null; an empty list gives an alert with an empty message.
        /// </summary>
        protected void OnViewAllClicked(Load loads)
        {
            string MessageBoxTrailerNumbers;
            StringBuilder trailerNumbers = new StringBuilder();

            if (loads != null)
            {
                if (loads.TrailerNumbers != null)
                {
                    foreach (var item in loads.TrailerNumbers)
                    {
                        trailerNumbers.Append(TransportResource.Rx("Load") + " " + item.LoadId + " - " + (item.TrailerNumber ?? TransportResource.Rx("TripDetail_TrailerNumbersPopupError")) + "\n");
                    }
                    MessageBoxTrailerNumbers = trailerNumbers.ToString();
                    App.displayService.ShowAlert(TransportResource.Rx("TripDetail_TrailerNumbersPopupTitle"), MessageBoxTrailerNumbers, TransportResource.Rx("Ok"));
                }
            }
        }

        #endregion for TenderAcceptDeclineCS

        #region Pop up Logic for More Button
        void OnNavBarMoreClicked()
        {
            ShowMorePopup();
        }
        /// <summary>
        /// Always hides the attachments panel first, then flips ShowPopup, so opening the popup
        /// closes any open attachments panel.
        /// </summary>
        public void ShowMorePopup()
        {
            ShowBottomAttachmentsView = false;
            if (ShowPopup == false)
                ShowPopup = true;
            else
                ShowPopup = false;
        }

        protected void HidePopUpClicked(object sender, System.EventArgs e)
        {
            ClosePopup();
        }

        protected void BottomAttachOptionsView_CloseIconClicked(object sender, System.EventArgs e)
        {
            ShowBottomAttachmentsView = false;
        }

        /// <summary>
        /// The flag is set at once, but the view itself is built later on the main thread, so
        /// BottomAttachmentsView is assigned after this method returns.
        /// </summary>
        protected void HandleAddAttachment(object sender, System.EventArgs e)
        {
            ShowBottomAttachmentsView = true;
            GetBottomAttachmentsPopup(LoadOrTripID);
            ClosePopup();
        }
        /// <summary>
        /// Each call creates a new TRIP-type attachments view for the given ID. Its close icon runs
        /// BottomAttachOptionsView_CloseIconClicked, which only hides the panel.
        /// </summary>
        protected void GetBottomAttachmentsPopup(string objectId)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var bottomAttachmentsView = new BottomAttachOptionsView(AttachmentEntityType.TRIP, objectId);
                bottomAttachmentsView.CloseIconClicked += BottomAttachOptionsView_CloseIconClicked;
                BottomAttachmentsView = bottomAttachmentsView;
            });
        }

        /// <summary>
        /// Runs IDeclineClicked only when it has been assigned, then closes the popup either way.
        /// </summary>
        protected void DeclineTender(object sender, System.EventArgs e)
        {
            IDeclineClicked?.Execute(null);
            ClosePopup();
        }
        #endregion 
    }
}
