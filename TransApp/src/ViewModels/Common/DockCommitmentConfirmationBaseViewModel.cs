/*
 * Shows the dock commitment booked for a stop and offers done, cancel, edit and delete actions on
 * it. NavigatedTo stores the stop and its position in Config.StopsList. It decides which actions
 * are visible from the persona's server DOCK_COMMITMENT_OPTIONS and the IsEdit flag, then loads
 * the commitment with GetDockDetails on the main thread. The loaded DockCommitmentModel is kept in
 * _model, and the later commands depend on it. Edit sends the commitment's start date, computed
 * duration and id back to the create page, and delete removes it by id. Each command first checks
 * connectivity and shows the not-connected alert when offline.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Model.DockCommitment;
using TransApp.Utility;
using TransApp.Views.CarrierPersona;
using TransApp.Views.EmployeePersona;
using TransApp.Views.Pages;
using Xamarin.Forms;
using static TransApp.Localization.TransportResource;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// Class for Handling the Dock Commitment Confirmation.
    /// </summary>
    public class DockCommitmentConfirmationBaseViewModel : BaseViewModel
    {
        #region Private Variables
        protected readonly IStopDetailsDataAccess _stopDetailsDataAccess;
        private Stop _currentStop;

        /// <summary>
        /// Holds the last commitment loaded by GetDockDetails. It is null until a load succeeds,
        /// and while it is null the edit and delete commands do nothing.
        /// </summary>
        internal DockCommitmentModel _model;
        private bool _isDeleteVisible;
        private bool _onEdit;
        private List<Stop> _stopsList;
        private string _stopsCount;

        private string _selectedDate;
        private string _selectedTime;
        private string _dockName;
        private bool _showDoneButton;
        private string _dockPageTitle;
        #endregion

        #region Public Properties

        /// <summary>
        /// True when the server options contain DELETE; set in NavigatedTo.
        /// </summary>
        public bool IsDeleteVisible
        {
            get
            {
                return _isDeleteVisible;
            }
            set
            {
                SetProperty(ref _isDeleteVisible, value, nameof(IsDeleteVisible));
            }
        }
        /// <summary>
        /// True only when the page was opened for an existing commitment and the server options
        /// allow UPDATE. ShowDoneButton is always its inverse.
        /// </summary>
        public bool OnEdit
        {
            get
            {
                return _onEdit;
            }
            set
            {
                SetProperty(ref _onEdit, value, nameof(OnEdit));
            }
        }
        /// <summary>
        /// Current Stop
        /// </summary>
        public Stop CurrentStop
        {
            get
            {
                return _currentStop;
            }
            set
            {
                SetProperty(ref _currentStop, value, nameof(CurrentStop));
            }
        }

        /// <summary>
        /// Current Stop List
        /// </summary>
        public List<Stop> StopsList
        {
            get
            {
                return _stopsList;
            }
            set
            {
                SetProperty(ref _stopsList, value, nameof(StopsList));
            }
        }

        /// <summary>
        /// Stop Counter
        /// </summary>
        public string StopsCount
        {
            get
            {
                return _stopsCount;
            }
            set
            {
                SetProperty(ref _stopsCount, value, nameof(StopsCount));
            }
        }

        /// <summary>
        /// Current Stop Index
        /// </summary>
        public int CurrentStopIndex { get; set; }

        #endregion

        #region Bindable Properties
        public string SelectedDate
        {
            get
            {
                return _selectedDate;
            }
            set
            {
                SetProperty(ref _selectedDate, value, nameof(SelectedDate));
            }
        }
        public string SelectedTime
        {
            get
            {
                return _selectedTime;
            }
            set
            {
                SetProperty(ref _selectedTime, value, nameof(SelectedTime));
            }
        }
        public string DockName
        {
            get
            {
                return _dockName;
            }
            set
            {
                SetProperty(ref _dockName, value, nameof(DockName));
            }
        }
        /// <summary>
        /// IsEdit is assigned directly, not through SetProperty like the other bindable values. It
        /// chooses the page title in NavigatedTo.
        /// </summary>
        public bool IsEdit
        {
            get; set;
        }

        public bool ShowDoneButton
        {
            get
            {
                return _showDoneButton;
            }
            set
            {
                SetProperty(ref _showDoneButton, value, nameof(ShowDoneButton));
            }
        }

        public string DockPageTitle
        {
            get
            {
                return _dockPageTitle;
            }
            set
            {
                SetProperty(ref _dockPageTitle, value, nameof(DockPageTitle));
            }
        }
        #endregion

        #region Command Properties

        public TrackCommand DoneClicked
        {
            get; private set;
        }

        public TrackCommand EditClicked
        {
            get; private set;
        }

        public TrackCommand CancelClicked
        {
            get; private set;
        }
        /// <summary>
        /// Command to handle the Deleting Dock On Navigation bar clicked
        /// </summary>
        public TrackCommand NavBarDeleteIconClicked
        {
            get; set;
        }
        #endregion

        #region Constructor
        public DockCommitmentConfirmationBaseViewModel(IStopDetailsDataAccess stopDetailsDataAccess)
        {
            _stopDetailsDataAccess = stopDetailsDataAccess;
            DoneClicked = new TrackCommand(this, OnDoneClicked);
            EditClicked = new TrackCommand(this, OnEditClicked);
            CancelClicked = new TrackCommand(this, OnCancelClicked);
            NavBarDeleteIconClicked = new TrackCommand(this, OnDeleteIconClicked);
        }

        #endregion

        #region Private Methods
        private async Task OnDoneClicked()
        {
            Page pageName;
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // Carriers and employees return to their stop page; for the driver the flag chooses
            // where Done returns: the stop details page if the commitment began there, otherwise
            // the on-duty map.
            if (Config.UserType == UserType.Carrier)
            {
                pageName = IocHelper.Resolve<CarrierStopDetailsPage>();
            }
            else if (Config.UserType == UserType.Employee)
            {
                pageName = IocHelper.Resolve<EmployeeStopDetailsPage>();
            }
            else if (Config.IsCreateDockFromStopDetail)
            {
                pageName = IocHelper.Resolve<StopDetailsPage>();
            }
            else
            {
                pageName = IocHelper.Resolve<OnDutyMapPage>();
            }
            // Done chooses the target by the Config.UserType enum, while edit chooses by the
            // persona's UserType string.
            await NavigationHelper.PopToPageInStack(pageName);
        }
        private async Task OnCancelClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // Cancel goes back one page and leaves the commitment unchanged.
            await App.navigationService.PopAsync();
        }

        private async Task OnEditClicked()
        {
            Page pageName;

            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }           

            // The create page type follows the persona's UserType string. The generic page is the
            // fallback for any other value or a missing persona.
            switch (App.UserPersonaData?.UserType)
            {
                case "Carrier":
                    pageName = IocHelper.Resolve<CarrierCreateDockCommitmentPage>();
                    break;
                case "Employee":
                    pageName = IocHelper.Resolve<EmployeeCreateDockCommitmentPage>();
                    break;
                default:
                    pageName = IocHelper.Resolve<CreateDockCommitmentPage>();
                    break;
            }

            if (_model == null)
            {
                return;
            }
            // Supplying both AppointmentDate and Duration makes the create page's NavigatedTo take
            // its update branch. For example, a 09:00 to 10:30 commitment sends ConvertedStartDate
            // and "90".
            var parameter = new Dictionary<string, object> {
                { "Stop", CurrentStop },
                { "AppointmentDate", _model.ConvertedStartDate },
                { "Duration", GetSlotDuration(_model) },
                { "DockCmtdId",_model.DockCommitmentID}
            };

            await App.navigationService.PushAsync(pageName, parameter);
        }

        /// <summary>
        /// Command Action Method For Delete Icon On Navigation Bar Click
        /// </summary>
        public async Task OnDeleteIconClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // Nothing is deleted unless the user confirms in the yes/no dialog.
            if (await ShowYesOrNoAlert(Rx("Delete"), Rx("Are_you_sure_delete_dock"), Rx("CONFIRM_CAPS"), Rx("CANCEL_CAPS")))
            {
                if (_model != null)
                {
                    IsBusy = true;
                    // Only a non-null response with a success status counts as deleted. The page
                    // then pops back and a toast reports success. Otherwise a failure alert
                    // appears and the page stays.
                    HttpResponseMessage response = await _stopDetailsDataAccess.DeleteDockCommitment(_model.DockCommitmentID);
                    if (response != null && response.IsSuccessStatusCode)
                    {
                        IsBusy = false;
                        await App.navigationService.PopAsync();
                        ShowToast(Rx("Dock_delete_success"));
                    }
                    else
                    {
                        ShowAlert(Rx("Failed"), Rx("Failed_Delete_Dock"), Rx("Ok"));
                    }
                    // The busy state is cleared on both paths; on success it was already cleared
                    // before navigating.
                    IsBusy = false;
                }
            }
        }

        public async Task GetDockDetails()
        {
            IsBusy = true;
            // CurrentStop must be set before this runs; NavigatedTo sets it before queuing the
            // call.
            var response = await _stopDetailsDataAccess.GetDockDetails(CurrentStop.StopID);
            IsBusy = false;

            // A null response only shows an alert, and _model keeps any earlier value.
            if (response != null)
            {
                try
                {
                    // _model is replaced before parsing, so edit and delete use the new commitment
                    // even if the formatting below fails.
                    _model = response;
                    string date = DateTime.Parse(_model.ConvertedStartDate).ToShortDateString();
                    // Example: start and end times of 09:00 and 10:30 give the range "09:00 -
                    // 10:30". The date uses the current culture's short date format.
                    string time = Get24HourFormatDateTime(_model.ConvertedStartDate) + " - " + Get24HourFormatDateTime(_model.ConvertedEndDate);
                    SelectedDate = date;
                    SelectedTime = time;
                    DockName = _model.DockDescription;

                }
                catch (Exception ex)
                {
                    _logWriter.LogException(ex);
                    ShowAlert(Rx("Failed"), Rx("Something_Went_Wrong"), Rx("Ok"));
                }
            }
            else
            {
                ShowAlert(Rx("Failed"), Rx("Failed_to_get_dock"), Rx("Ok"));
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Formats a parseable date string as 24-hour HH:mm; for example, 9:05 AM becomes 09:05 and
        /// 2:30 PM becomes 14:30.
        /// </summary>
        private string Get24HourFormatDateTime(string convertedDate)
        {
            try
            {
                var myDate = DateTime.Parse(convertedDate);
                return myDate.ToString("HH:mm");
            }
            catch (Exception ex)
            {
                GenericHelper.LogExceptionInAppCenter(ex);
            }
            return DateTime.Parse(convertedDate).ToShortTimeString();
        }

        /// <summary>
        /// Returns the minutes between the model's start and end as text, for example "90" for
        /// 09:00 to 10:30. A part-minute shows as a fraction. A null model gives null. The create
        /// page parses this value with double.TryParse.
        /// </summary>
        private string GetSlotDuration(DockCommitmentModel model)
        {
            if (model == null)
            {
                return null;
            }
            var endDate = Convert.ToDateTime(model.ConvertedEndDate);
            var startDate = Convert.ToDateTime(model.ConvertedStartDate);
           return (endDate - startDate).TotalMinutes.ToString();
        }
        #endregion

        #region "Override Methods"        
        /// <summary>
		/// On Navigated To Page
		/// </summary>
		/// <param name="parameter">Navigation Parameter</param>
		public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);

            if (parameter == null) return;

            var param = (parameter as Dictionary<string, object>);
            if (param != null)
            {
                // Both Stop and IsEdit must be present; otherwise nothing on the page is set.
                if (param.ContainsKey("Stop") && param.ContainsKey("IsEdit"))
                {
                    try
                    {
                        var stop = param["Stop"] as Stop;
                        // A non-bool IsEdit value or a null stop list throws inside this try and
                        // is only logged, so the dock details are then not loaded.
                        bool isEdit = (bool)param["IsEdit"];

                        Config.CurrentStop = stop;
                        CurrentStop = stop;
                        StopsList = Config.StopsList;
                        CurrentStopIndex = StopsList.FindIndex(x => x.StopID.Equals(CurrentStop.StopID));
                        StopsCount = string.Format("{0} / {1} {2}", CurrentStopIndex + 1, StopsList?.Count, Rx("Stops"));
                        // The persona's server parameters must be present. DELETE and UPDATE in
                        // DOCK_COMMITMENT_OPTIONS turn on the delete icon and editing.
                        IsDeleteVisible = App.UserPersonaData.ServerParameters.DOCK_COMMITMENT_OPTIONS.Contains("DELETE");
                        IsEdit = isEdit;
                        DockPageTitle = IsEdit ? Rx("DockCommitment_Page_Title") : Rx("Create_Dock_Commitment_Page_Title");
                        OnEdit = isEdit && App.UserPersonaData.ServerParameters.DOCK_COMMITMENT_OPTIONS.Contains("UPDATE");
                        ShowDoneButton = !OnEdit;
                        // Dock details load on the UI thread without being awaited; any exception
                        // is logged and the busy state is cleared.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            try
                            {
                                await GetDockDetails();
                            }
                            catch (Exception loadEx)
                            {
                                IsBusy = false;
                                _logWriter?.LogException(loadEx);
                            }
                        });

                    }
                    catch (Exception ex)
                    {
                        _logWriter?.LogException(ex);
                    }
                }
            }
        }
        #endregion
    }
}
