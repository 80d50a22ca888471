/*
 * Collects a date, start time and duration for a dock commitment at a stop, asks the server for
 * matching dock slots, and opens the slot selection page for the current user type. NavigatedTo
 * fills the form in one of two modes. When the caller passes both AppointmentDate and Duration, as
 * the confirmation page's edit command does, it prefills those values and keeps the commitment id
 * for an update. Otherwise it starts from now or from the stop's booked dock time and duration.
 * The duration is held in minutes as a string in SliderValue and shown as hours and minutes in
 * SelectedValueForSlider. OnFindSlotsClicked validates the start moment and the duration, calls
 * FindDockCommitmentSlots, and forwards the stop, the chosen values, both match lists and the id
 * to the next page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.CustomControls;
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
    /// Class for Handling the Creation of a Dock Commitment.
    /// </summary>
    public class CreateDockCommitmentBaseViewModel : BaseViewModel
    {
        #region Private Variables
        DateTime _appointmentDate;
        DateTime _minDate;
        TimeSpan _startTime;

        Stop _currentStop;
        List<Stop> _stopsList;

        string _selectedValueForSlider; //textfield to display value of slider
        string _sliderValue; //Slider value to contain the duration value
        string _stopsCount;
        string _dockPageTitle;
        /// <summary>
        /// Commitment id received through navigation. It is assigned only in the update branch of
        /// NavigatedTo and passed on as DockCmtdId when slots are found.
        /// </summary>
        string _dockCmtdId;

        /// <summary>
        /// Slider bounds in minutes. The create branch of NavigatedTo sets them to 10 and 360,
        /// which is 10 minutes to 6 hours.
        /// </summary>
        double _minValueForSlider;
        double _maxValueForSlider;

        protected readonly IStopDetailsDataAccess _stopDetailsDataAccess;
        #endregion

        #region Public Properties
        /// <summary>
        /// Command for Date Picker
        /// </summary>

        public TrackCommand<View> DatePickerTappedCommand { get; private set; }

        /// <summary>
        /// Command for Time Picker
        /// </summary>
        public TrackCommand<View> TimePickerTappedCommand { get; private set; }

        /// <summary>
        /// Min Date for picking the date in date picker
        /// </summary>
        public DateTime MinDate
        {
            get
            {
                return _minDate;
            }
            set
            {
                SetProperty(ref _minDate, value, nameof(MinDate));
            }
        }

        /// <summary>
        /// Min Value For Slider To Duration
        /// </summary>
        public double MinValueForSlider
        {
            get
            {
                return _minValueForSlider;
            }
            set
            {
                SetProperty(ref _minValueForSlider, value, nameof(MinValueForSlider));
            }
        }

        /// <summary>
        /// Max Value For Slider To Duration
        /// </summary>
        public double MaxValueForSlider
        {
            get
            {
                return _maxValueForSlider;
            }
            set
            {
                SetProperty(ref _maxValueForSlider, value, nameof(MaxValueForSlider));
            }
        }

        /// <summary>
        /// Slider Selected Value
        /// </summary>
        public string SelectedValueForSlider
        {
            get
            {
                return _selectedValueForSlider;
            }
            set
            {
                SetProperty(ref _selectedValueForSlider, value, nameof(SelectedValueForSlider));
            }
        }

        /// <summary>
        /// Slider Selected Value
        /// </summary>
        public string SliderValue
        {
            get
            {
                // A null backing value reads as "10", matching the 10-minute slider minimum. The
                // empty-duration check in OnFindSlotsClicked therefore fails only for an
                // explicitly empty string.
                return _sliderValue ?? "10";
            }
            set
            {
                SetProperty(ref _sliderValue, value, nameof(SliderValue));
            }
        }

        /// <summary>
        /// ClickCommand For Navigating To Next Page
        /// </summary>
        public TrackCommand FindSlotsClicked
        {
            get; private set;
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

        /// <summary>
        /// Appointment Date Picker
        /// </summary>
        public DateTime AppointmentDate
        {
            get
            {
                return _appointmentDate;
            }
            set
            {
                SetProperty(ref _appointmentDate, value, nameof(AppointmentDate));
            }
        }

        public TimeSpan StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                SetProperty(ref _startTime, value, nameof(StartTime));
            }
        }

        /// <summary>
        /// Page Title
        /// </summary>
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

        #region Constructor
        public CreateDockCommitmentBaseViewModel(IStopDetailsDataAccess stopDetailsDataAccess)
        {
            _stopDetailsDataAccess = stopDetailsDataAccess;
            FindSlotsClicked = new TrackCommand(this, OnFindSlotsClicked);
            // Both picker commands share OnPickerTapped and receive the tapped view as the command
            // parameter.
            DatePickerTappedCommand = new TrackCommand<View>(this, OnPickerTapped);
            TimePickerTappedCommand = new TrackCommand<View>(this, OnPickerTapped);
            // MinDate is fixed when the view model is constructed and is not refreshed on later
            // navigation. OnFindSlotsClicked checks the full date and time again.
            MinDate = DateTime.Now;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method to focus the picker
        /// </summary>
        private void OnPickerTapped(View picker)
        {
            // Focusing the picker view passed from the page opens it. A null parameter would throw
            // here.
            picker.Focus();
        }

        /// <summary>
        /// Command action method for find slot event
        /// </summary>
        private async Task OnFindSlotsClicked()
        {
            Page pageName;

            // Checks run in this order: connectivity, then a start that is not in the past, then a
            // duration. Each failure shows a message and stops the method.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // The start moment is the date plus the time of day. For example, AppointmentDate at
            // 00:00 plus a StartTime of 14:30 (14.5 hours) gives 14:30 that day. Any moment
            // earlier than now is rejected.
            if (AppointmentDate.AddHours(StartTime.TotalHours) < DateTime.Now)
            {
                ShowAlert(Rx("Alert"), Rx("DateTime_Error"), Rx("Ok"));
                return;
            }
            if (string.IsNullOrEmpty(SliderValue))
            {
                ShowAlert(Rx("Alert"), Rx("Select_Duration"), Rx("Ok"));
                return;
            }
            if (!string.IsNullOrEmpty(SliderValue))
            {
                IsBusy = true;

                // CurrentStop must already be set by NavigatedTo. The start is sent in the format
                // produced by Utils.SendStandardDateTime, and the duration as the minutes string
                // from SliderValue.
                DockSlotsModel model = await _stopDetailsDataAccess.FindDockCommitmentSlots(CurrentStop.StopID,
                    Utils.SendStandardDateTime(AppointmentDate.AddHours(StartTime.TotalHours)), SliderValue);

                // The busy state is cleared straight after the call, so the alert or navigation
                // below runs with it off.
                IsBusy = false;

                // The page opens only when ExactMatch or CloseMatch has at least one entry. A null
                // model, two null lists or two empty lists all fall through to the
                // No_Slots_Available alert.
                if(model !=null && (model.ExactMatch != null || model.CloseMatch != null))
                {
                    if ((model.ExactMatch?.Count > 0) || (model.CloseMatch?.Count > 0))
                    {
                        // The page type follows the persona's UserType string. Any value other
                        // than Carrier or Employee, including a null persona, gets the generic
                        // slot page.
                        switch (App.UserPersonaData?.UserType)
                        {
                            case "Carrier":
                                pageName = IocHelper.Resolve<CarrierSelectDockCommitmentSlotPage>();
                                break;
                            case "Employee":
                                pageName = IocHelper.Resolve<EmployeeSelectDockCommitmentSlotPage>();
                                break;
                            default:
                                pageName = IocHelper.Resolve<SelectDockCommitmentSlotPage>();
                                break;
                        }
                        // The receiving page gets these exact keys. DurationInMins carries
                        // SliderValue as a minutes string, and DockCmtdId is whatever the update
                        // branch stored, or null if it never ran.
                        var parameter = new Dictionary<string, object> {
                            { "Stop", CurrentStop },
                            { "AppoitmentDate", AppointmentDate },
                            { "StartTime", StartTime },
                            { "DurationInMins", SliderValue },
                            { "ExactMatchList", model.ExactMatch},
                            { "CloseMatchList", model.CloseMatch},
                            { "DockCmtdId",_dockCmtdId}
                        };
                        await App.navigationService.PushAsync(pageName, parameter);
                        return;
                    }
                }

                ShowAlert(Rx("Failed"), Rx("No_Slots_Available"), Rx("Ok"));
            }          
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

            // Without a parameter, or without a Stop key in it, the form keeps its current values.
            if (parameter == null) return;

            var param = (parameter as Dictionary<string, object>);
            if (param != null)
            {
                if (param.ContainsKey("Stop"))
                {
                    var stop = param["Stop"] as Stop;
                    if (stop == null)
                    {
                        return;
                    }

                    string dateTime = null;
                    string duration = null;
                    string dockCmtdId = null;

                    // The optional values are read through ToString. The edit command on the
                    // confirmation page passes the start date as a string, which
                    // Convert.ToDateTime parses below.
                    if (param.ContainsKey("AppointmentDate"))
                    {
                        dateTime = param["AppointmentDate"].ToString();
                    }

                    if (param.ContainsKey("Duration"))
                    {
                        duration = param["Duration"].ToString();
                    }

                    if (param.ContainsKey("DockCmtdId"))
                    {
                        dockCmtdId = param["DockCmtdId"]?.ToString();
                    }

                    // Update mode needs both values to be non-empty. If either is missing, the
                    // create branch runs instead, and any DockCmtdId that was passed is not
                    // stored.
                    if (!string.IsNullOrEmpty(dateTime) && !string.IsNullOrEmpty(duration))
                    {
                        AppointmentDate = Convert.ToDateTime(dateTime).Date;
                        // The date and the start time both come from the same value; as in the
                        // create branch, only the date is kept in AppointmentDate.
                        StartTime = Convert.ToDateTime(dateTime).TimeOfDay;
                        SliderValue = duration;
                        _dockCmtdId = dockCmtdId;
                        DockPageTitle = Rx("Update_Dock_Commitment");

                        // A duration that does not parse leaves val at 0, so the label is not
                        // rewritten. Example: "90" gives Math.Floor(1.5) = 1 hour and 90 % 60 = 30
                        // minutes, shown as 1 Hour 30 Minutes in the localized words.
                        double.TryParse(duration, out double val);
                        if (val != 0)
                        {
                            double hours = Math.Floor(val / 60);
                            double minutes = val % 60;
                            SelectedValueForSlider = hours + " " + Rx("Hour") + " " + minutes + " " + Rx("Minutes");
                        }
                    }
                    else
                    {
                        // Create mode starts from now. It moves forward to the stop's booked dock
                        // time when that time is later, and ignores an earlier one, so the
                        // prefilled start is not before now.
                        DateTime dt = DateTime.Now;
                        MinValueForSlider = 10;
                        MaxValueForSlider = 360;


                        if (!string.IsNullOrEmpty(stop.BookDockDateTime))
                        {
                            // BookDockDateTime, when present, has to be a string
                            // Convert.ToDateTime can parse.
                            DateTime mydt = Convert.ToDateTime(stop.BookDockDateTime);

                            if (mydt > dt)
                            {
                                dt = mydt;
                            }
                        }
                        AppointmentDate = dt.Date;
                        StartTime = dt.TimeOfDay;
                        DockPageTitle = Rx("Create_Dock_Commitment_Page_Title");

                        // A booked duration becomes the slider value; for example, 150 minutes
                        // shows 2 Hour 30 Minutes. Otherwise the label shows the 10-minute minimum
                        // as 0 Hour 10 Minutes. SliderValue is then left unchanged, and it reads
                        // as "10" if it was never set.
                        if (stop.BookDockDuration > 0)
                        {
                            SliderValue = stop.BookDockDuration.ToString();
                            double hours = Math.Floor(stop.BookDockDuration / 60);
                            double minutes = stop.BookDockDuration % 60;
                            SelectedValueForSlider = hours + " " + Rx("Hour") + " " + minutes + " " + Rx("Minutes");
                        }
                        else
                        {
                            double hours = Math.Floor(MinValueForSlider / 60);
                            double minutes = MinValueForSlider % 60;
                            SelectedValueForSlider = hours + " " + Rx("Hour") + " " + minutes + " " + Rx("Minutes");
                        }
                    }
                    // The stop is stored both in the shared Config.CurrentStop and in this view
                    // model, and the stop list is taken from Config.
                    Config.CurrentStop = stop;
                    CurrentStop = stop;
                    StopsList = Config.StopsList;
                    if ((stop != null) && (StopsList != null) && (StopsList.Count > 0))
                    {
                        // FindIndex returns -1 for a stop that is not in the list, which displays
                        // as 0. Otherwise, for example, the third of five stops shows 3 / 5
                        // followed by the localized Stops word.
                        CurrentStopIndex = StopsList.FindIndex(x => x.StopID.Equals(CurrentStop.StopID));
                        StopsCount = string.Format("{0} / {1} {2}", CurrentStopIndex + 1, StopsList?.Count, Rx("Stops"));
                    }
                }
            }
        }

        #endregion
    }
}
