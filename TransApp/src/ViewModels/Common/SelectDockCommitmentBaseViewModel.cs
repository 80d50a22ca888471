/*
 * Backs the screen where a dock time slot is picked for a stop and booked. NavigatedTo reads the
 * stop, appointment date, start time, duration, exact and close slot matches and any existing
 * commitment id from a navigation dictionary. It fills the display properties and uses
 * SetCloseMatch to split the close matches into rows of two when exact matches exist, or four
 * otherwise. The Confirm and Update commands both need a connection and a SelectedSlot, then call
 * CreateOrUpdateSlot. That method builds a DockCommitmentModel from the chosen slot and the load
 * or trip id held in Config, sends it as a create or an update, and on success opens the
 * confirmation page for the user's persona.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.DockCommitment;
using TransApp.Utility;
using TransApp.Views.CarrierPersona;
using TransApp.Views.EmployeePersona;
using TransApp.Views.Pages;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    public class SelectDockCommitmentBaseViewModel : BaseViewModel
    {

        #region>>Variables<<

        /// <summary>
        /// Injected through the constructor; sends the dock commitment create and update requests.
        /// </summary>
        protected readonly IStopDetailsDataAccess _stopDetailsDataAccess;

        Stop _currentStop;

        /// <summary>
        /// Backing field of ExactMatchItemList; CreateOrUpdateSlot searches it for the selected
        /// slot.
        /// </summary>
        IList<SlotModel> _exactMatchList;

        /// <summary>
        /// Backing field of CloseMatchItemList, the flat close-match list searched when no exact
        /// match is found.
        /// </summary>
        IList<SlotModel> _closeMatchItemList;

        /// <summary>
        /// Commitment id from navigation; when null, the request sends an empty string as
        /// DockCommitmentID.
        /// </summary>
        string _dockCmtdId;

        #endregion


        #region >>ExactMatchBorderColor<<

        Color _exactMatchBorderColor;

        /// <summary>
        /// Set to App.PrimaryColor at the end of a successful NavigatedTo.
        /// </summary>
        public Color ExactMatchBorderColor
        {
            get => _exactMatchBorderColor;
            set { SetProperty(ref _exactMatchBorderColor, value); }
        }

        #endregion

        #region >>ExactMatchHasShadow<<

        bool _exactMatchHasShadow;

        public bool ExactMatchHasShadow
        {
            get => _exactMatchHasShadow;
            set { SetProperty(ref _exactMatchHasShadow, value); }
        }

        #endregion

        public Stop CurrentStop
        {
            get { return _currentStop; }
            set { this.SetProperty(ref _currentStop, value, "CurrentStop"); }
        }

        #region >>StopsList<<

        List<Stop> _stopsList;

        public List<Stop> StopsList
        {
            get { return _stopsList; }
            set { this.SetProperty(ref _stopsList, value, "StopsList"); }
        }

        #endregion

        #region >>StopsCount<<

        string _stopsCount;

        public string StopsCount
        {
            get { return _stopsCount; }
            set { this.SetProperty(ref _stopsCount, value, "StopsCount"); }
        }

        #endregion

        #region >>CurrentStopIndex<<

        /// <summary>
        /// Zero-based index of CurrentStop in StopsList, or -1 from FindIndex when not found;
        /// StopsCount shows it one-based.
        /// </summary>
        int _currentStopIndex;

        public int CurrentStopIndex
        {
            get { return _currentStopIndex; }
            set { this.SetProperty(ref _currentStopIndex, value, "CurrentStopIndex"); }
        }

        #endregion

        /// <summary>
        /// True when NavigatedTo received a non-empty DockCmtdId.
        /// </summary>
        bool _onEdit;

        public bool OnEdit
        {
            get { return _onEdit; }
            set { this.SetProperty(ref _onEdit, value, "OnEdit"); }
        }

        #region >>ExactMatchIsVisible<<

        bool _exactMatchIsVisible;

        /// <summary>
        /// True when the exact-match list is non-empty. It decides the close-match row size, the
        /// slot label text, and whether CreateOrUpdateSlot searches the exact matches.
        /// </summary>
        public bool ExactMatchIsVisible
        {
            get => _exactMatchIsVisible;
            set => SetProperty(ref _exactMatchIsVisible, value);
        }

        #endregion
        #region >>ExactMatchValue<<

        string _exactMatchValue;

        /// <summary>
        /// Slot text of the first exact match, also preselected as SelectedSlot.
        /// </summary>
        public string ExactMatchValue
        {
            get { return _exactMatchValue; }
            set
            {
                SetProperty(ref _exactMatchValue, value);
            }
        }

        #endregion

        #region >>AvailableSlotLabel<<

        string _availableSlotLabel;

        /// <summary>
        /// Null when there are no close matches; otherwise a localized heading chosen by
        /// ExactMatchIsVisible.
        /// </summary>
        public string AvailableSlotLabel
        {
            get => _availableSlotLabel;
            set { SetProperty(ref _availableSlotLabel, value); }
        }

        #endregion
        #region>>AppointmentDate<<

        string _appointmentDate;

        public string AppointmentDate
        {
            get { return _appointmentDate; }
            set { this.SetProperty(ref _appointmentDate, value, "AppointmentDate"); }
        }

        #endregion

        #region >>Duration<<

        string _duration;

        public string Duration
        {
            get => _duration;
            set => SetProperty(ref _duration, value);
        }
        #endregion

        #region >>SlotLists<<


        /// <summary>
        /// Close matches grouped into rows for display; after construction it always holds at least
        /// one row, because empty input yields one empty row.
        /// </summary>
        List<List<SlotModel>> _closeMatchList;

        public List<List<SlotModel>> CloseMatchList
        {
            get { return _closeMatchList; }
            set { SetProperty(ref _closeMatchList, value); }
        }

        public IList<SlotModel> CloseMatchItemList
        {
            get => _closeMatchItemList;
            set { SetProperty(ref _closeMatchItemList, value); }
        }

        public IList<SlotModel> ExactMatchItemList
        {
            get => _exactMatchList;
            set { SetProperty(ref _exactMatchList, value); }
        }

        #endregion

        #region >>SelectedSlot<<

        string _selectedSlot;

        /// <summary>
        /// Slot text the user chose; Confirm and Update need it non-empty, and CreateOrUpdateSlot
        /// matches it against SlotModel.Slot.
        /// </summary>
        public string SelectedSlot
        {
            get { return _selectedSlot; }
            set { this.SetProperty(ref _selectedSlot, value, "SelectedSlot"); }
        }

        /// <summary>
        /// The slot of the tapped row; null for the exact-match card, which shows the first exact match.
        /// </summary>
        public SlotModel TappedSlot { get; set; }

        #endregion

        #region >>EditClicked<<

        public TrackCommand EditClicked
        {
            get; private set;
        }

        #endregion

        #region >>CancelClicked<<

        public TrackCommand CancelClicked
        {
            get; private set;
        }

        #endregion

        #region >>ConfirmClicked<<

        public TrackCommand ConfirmClicked
        {
            get; private set;
        }

        #endregion

        #region >>UpdateClicked<<

        public TrackCommand UpdateClicked
        {
            get;
            private set;
        }

        #endregion

        #region >>Position<<

        int _position;
        public int Position
        {
            get => _position;
            set { SetProperty(ref _position, value); }
        }

        #endregion

        #region >>Constructor<<

        /// <summary>
        /// Commands are created here, and SetCloseMatch(null) seeds CloseMatchList with one empty
        /// row so it is non-null before NavigatedTo runs.
        /// </summary>
        public SelectDockCommitmentBaseViewModel(IStopDetailsDataAccess stopDetailsDataAccess)
        {
            _stopDetailsDataAccess = stopDetailsDataAccess;
            EditClicked = new TrackCommand(this, OnEditClicked);
            CancelClicked = new TrackCommand(this, OnCancelClicked);
            ConfirmClicked = new TrackCommand(this, OnConfirmClicked);
            UpdateClicked = new TrackCommand(this, OnUpdateClicked);
            SetCloseMatch(null);
        }

        #endregion


        /// <summary>
        /// Chunks the list into rows of nSize; 5 slots with nSize 2 give rows of 2, 2 and 1. The
        /// label reads ExactMatchIsVisible, so that flag must be set before this is called, as
        /// NavigatedTo does.
        /// </summary>
        void SetCloseMatch(List<SlotModel> closeMatchList, int nSize = 4)
        {
            if (closeMatchList == null || closeMatchList.Count == 0)
            {
                CloseMatchList = new List<List<SlotModel>>() { new SlotModel[0].ToList() };
                AvailableSlotLabel = null;
            }
            else
            {
                try
                {
                    List<List<SlotModel>> temp = new List<List<SlotModel>>();
                    for (int index = 0; index < closeMatchList.Count; index += nSize)
                    {
                        // Math.Min trims the last chunk so GetRange never runs past the end; with
                        // 5 slots and nSize 4, index 4 takes 1.
                        temp.Add(closeMatchList.GetRange(index, Math.Min(nSize, closeMatchList.Count - index)));
                    }

                    AvailableSlotLabel = ExactMatchIsVisible ? TransportResource.Rx("Available_Slots") : TransportResource.Rx("No_Exact_Match");
                    CloseMatchList = temp;
                }
                catch (Exception ex)
                {
                    _logWriter.LogException(ex);
                }
            }
        }

        #region>>Events<<

        #region>>OnEditClicked<<

        /// <summary>
        /// Needs a connection; pops back one page.
        /// </summary>
        async Task OnEditClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            await App.navigationService.PopAsync();
        }

        #endregion

        #region>>OnConfirmClicked<<

        async Task OnConfirmClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            if (!string.IsNullOrEmpty(SelectedSlot))
            {
                // Creates a new commitment; OnUpdateClicked sends the same kind of model through
                // the update call by passing false.
                await CreateOrUpdateSlot();
            }
            else
            {
                ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Select_Slot"), TransportResource.Rx("Ok"));
            }
        }

        #endregion

        #region>>OnUpdateClicked<<

        async Task OnUpdateClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            if (!string.IsNullOrEmpty(SelectedSlot))
            {
                await CreateOrUpdateSlot(false);
            }
            else
            {
                ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Select_Slot"), TransportResource.Rx("Ok"));
            }
        }

        #endregion

        #region >>CreateOrUpdateSlot<<

        /// <summary>
        /// Takes the tapped row's slot, else looks up the selected slot in the exact matches first,
        /// then in the close matches. If the slot is in neither list, slotModel is null,
        /// DateTime.Parse(null) throws, and the catch shows the generic failure alert.
        /// </summary>
        async Task CreateOrUpdateSlot(bool isCreate = true)
        {
            try
            {
                SlotModel slotModel = TappedSlot;
                if (slotModel == null && ExactMatchIsVisible)
                {
                    slotModel = ExactMatchItemList?.FirstOrDefault((x) => x.Slot == SelectedSlot);
                }
                if (slotModel == null)
                {
                    slotModel = CloseMatchItemList?.FirstOrDefault((x) => x.Slot == SelectedSlot);
                }

                string loadNumber = null;
                string tripNumber = null;
                // Exactly one of loadNumber and tripNumber is set and the other stays null; any
                // current type other than "Load" counts as a trip.
                if (GenericHelper.AreEqual(Config.CurrentLoadType, "Load"))
                {
                    loadNumber = Config.CurrentLoadOrTripId;
                }
                else
                {
                    tripNumber = Config.CurrentLoadOrTripId;
                }

                // The slot's converted start and end texts are parsed with the current culture,
                // then passed through Utils.SendStandardDateTime.
                var model = new DockCommitmentModel()
                {
                    DockCommitmentID = _dockCmtdId ?? string.Empty,
                    DockID = slotModel?.DockId,
                    EndDate = Utils.SendStandardDateTime(DateTime.Parse(slotModel?.ConvertedEndDate)),
                    StartDate = Utils.SendStandardDateTime(DateTime.Parse(slotModel?.ConvertedStartDate)),
                    StopID = CurrentStop?.StopID,
                    UserID = App.UserPersonaData.EntityCode,
                    LoadID = loadNumber,
                    TripID = tripNumber
                };

                // Only the network call sits between these IsBusy lines; if that call throws,
                // the catch clears IsBusy.
                IsBusy = true;
                System.Net.Http.HttpResponseMessage httpResponse = null;
                if (isCreate)
                {
                    httpResponse = await _stopDetailsDataAccess.CreateDockCommitment(model);
                }
                else
                {
                    httpResponse = await _stopDetailsDataAccess.UpdateDockCommitment(model);
                }
                IsBusy = false;

                // A null response or a non-success status falls through to the failure alert
                // below.
                if (httpResponse != null && httpResponse.IsSuccessStatusCode)
                {
                    Page docCommittmentPage;
                    // The confirmation page is chosen by persona; null persona data or an unknown
                    // user type takes the default page.
                    switch (App.UserPersonaData?.UserType)
                    {
                        case "Carrier":
                            docCommittmentPage = IocHelper.Resolve<CarrierDockCommitmentConfirmationPage>();
                            break;
                        case "Employee":
                            docCommittmentPage = IocHelper.Resolve<EmployeeDockCommitmentConfirmationPage>();
                            break;
                        default:
                            docCommittmentPage = IocHelper.Resolve<DockCommitmentConfirmationPage>();
                            break;
                    }
                    // The confirmation page receives the stop and an IsEdit of false, for creates
                    // and updates alike.
                    var keyvaluepair = new Dictionary<string, object>
                    {
                        {"Stop",CurrentStop },
                        {"IsEdit",false }
                    };

                    await App.navigationService.PushAsync(docCommittmentPage, keyvaluepair);
                    return;
                }

                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Failed_Booking_Slot"), TransportResource.Rx("Ok"));
            }
            catch (Exception ex)
            {
                IsBusy = false;
                _logWriter.LogException(ex);
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
            }
        }

        #endregion

        #region >>OnCancelClicked<<

        async Task OnCancelClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // NavigationStack[Count - 2] is the page under this one; removing it first makes the
            // pop land one page further back. This needs at least two pages on the stack.
            App.Navigation.Navigation.RemovePage(App.Navigation.Navigation.NavigationStack[App.Navigation.Navigation.NavigationStack.Count - 2]);
            await App.navigationService.PopAsync();
        }

        #endregion

        #endregion

        public override void NavigatedTo(object parameter)
        {
            base.NavigatedTo(parameter);
            if (parameter == null)
            {
                return;
            }

            var parameters = parameter as Dictionary<string, object>;
            // All seven keys must be present in a dictionary; otherwise nothing is set and the
            // page keeps its previous state.
            if (parameters != null && parameters.ContainsKey("Stop") && parameters.ContainsKey("AppoitmentDate") && parameters.ContainsKey("StartTime") && parameters.ContainsKey("DurationInMins") && parameters.ContainsKey("ExactMatchList") && parameters.ContainsKey("CloseMatchList") && parameters.ContainsKey("DockCmtdId"))
            {
                try
                {
                    // Parsing uses the current culture; a bad date or time throws and the catch
                    // only logs, leaving every property unchanged.
                    DateTime appointmentDate = Convert.ToDateTime(parameters["AppoitmentDate"]?.ToString());
                    TimeSpan startTime = TimeSpan.Parse(parameters["StartTime"]?.ToString());
                    string duration = parameters["DurationInMins"]?.ToString();
                    IList<SlotModel> exactMatchList = (IList<SlotModel>)parameters["ExactMatchList"];
                    IList<SlotModel> closeMatchList = (IList<SlotModel>)parameters["CloseMatchList"];
                    string docCmtdId = parameters["DockCmtdId"]?.ToString();
                    Stop stop = parameters["Stop"] as Stop;
                    // Returns before any property is set, so a missing stop leaves the page as it
                    // was.
                    if (stop == null)
                    {
                        return;
                    }

                    _exactMatchList = ExactMatchItemList = exactMatchList;
                    CloseMatchItemList = closeMatchList;
                    AppointmentDate = appointmentDate.ToShortDateString();
                    // DurationInMins is parsed with the invariant culture; start 09:30 with "45"
                    // gives an end of 10:15 and a Duration of "09:30 - 10:15". TimeSpan.Hours
                    // drops whole days, so a start of 23:30 with "60" shows an end of 00:30.
                    TimeSpan endTime = startTime.Add(TimeSpan.FromMinutes(Convert.ToDouble(duration, CultureInfo.InvariantCulture)));
                    string startTimeText = $"{startTime.Hours:00}:{startTime.Minutes:00}";
                    string endTimeText = $"{endTime.Hours:00}:{endTime.Minutes:00}";
                    Duration = startTimeText + " - " + endTimeText;
                    _dockCmtdId = docCmtdId;

                    OnEdit = !string.IsNullOrEmpty(docCmtdId);

                    // Writes the stop into the shared Config state as well as into CurrentStop.
                    Config.CurrentStop = stop;
                    CurrentStop = stop;
                    StopsList = Config.StopsList;

                    if (CurrentStop != null && StopsList != null && StopsList.Count > 0)
                    {
                        CurrentStopIndex = StopsList.FindIndex((x) => x.StopID.Equals(CurrentStop.StopID));
                        // With 5 stops and the current one at index 2, StopsCount reads "3 / 5"
                        // followed by the localized stops word.
                        StopsCount = string.Format("{0} / {1} {2}", CurrentStopIndex + 1, StopsList?.Count, TransportResource.Rx("Stops"));
                    }

                    // Must be set before SetCloseMatch, which reads it for the label; with exact
                    // matches the close matches go two per row, otherwise four.
                    ExactMatchIsVisible = exactMatchList != null && exactMatchList.Count > 0;
                    SetCloseMatch(closeMatchList?.ToList(), ExactMatchIsVisible ? 2 : 4);
                    if (ExactMatchIsVisible)
                    {
                        // Preselecting the first exact slot lets Confirm go ahead without a tap.
                        ExactMatchValue = exactMatchList.FirstOrDefault().Slot ?? string.Empty;
                        SelectedSlot = ExactMatchValue;
                    }

                    ExactMatchBorderColor = App.PrimaryColor;
                    ExactMatchHasShadow = true;
                }
                catch (Exception e)
                {
                    _logWriter.LogException(e);
                }
            }
        }
    }
}
