/*
 * Lets a driver log a new activity or edit an existing log entry for the day held in
 * App.SelectedActivityDate. NavigatedTo reads the page title, the chosen log entry and the running
 * activity, then runs the commands that load the activity codes and that day's logs; loading the
 * codes in turn fills the date label, the pickers and the selection. Saving runs several checks in
 * order: an activity is chosen, the times are valid, there is no clash with the running activity,
 * and the times fit between the logged entries. Only then does it post a create or an update and
 * pop the page.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using Xamarin.Essentials;
using Xamarin.Forms;

#endregion

namespace TransApp.ViewModels
{
    /// <summary>
    /// Keeps the selected activity, the time pickers and the day's log entries that the save checks
    /// compare against; the running activity and the location fields sent with each post come from
    /// the base class.
    /// </summary>
    public class AddOrEditActivityViewModel : ActivitiesBaseViewModel
    {
        #region Private Readonly Variable

        private readonly IDriverActivityDataAccess _driverActivityDataAccess;
        private string _btnSaveText;

        /// <summary>
        /// Reset to false at the start of each save, then set by IsTimeSlotToAddActivityAvailable
        /// once an overlapping log entry is found; while set, no later entry can report a free
        /// slot.
        /// </summary>
        internal bool ActivityToAddSlotChecked;

        private ObservableCollection<ActivityDataModel> _activitiesList;

        /// <summary>
        /// Holds only entries that have both a start and an end. During a save check, the entry
        /// being edited is removed from it and not put back.
        /// </summary>
        private ObservableCollection<ActivityLogDataModel> _activityLogList;

        private ActivityDataModel _selectedActivity;

        private ActivityLogDataModel _selectedLogActivity;

        private string _selectedDateInString;

        private TimeSpan _addActivityStartTime;

        private TimeSpan _addActivityEndTime;

        private bool _isStartTimePickerEnable;

        private bool _isEndTimePickerEnable;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AddOrEditActivityViewModel" /> class.
        /// </summary>
        public AddOrEditActivityViewModel()
        {
            _driverActivityDataAccess = IocHelper.Resolve<IDriverActivityDataAccess>();
            InitializeCommands();
            GetCurrentLocation();
        }

        #endregion

        #region Public Properties

        public string BtnSaveText
        {
            get => _btnSaveText;
            set => SetProperty(ref _btnSaveText, value);
        }

        public ObservableCollection<ActivityDataModel> ActivitiesList
        {
            get => _activitiesList;
            set => SetProperty(ref _activitiesList, value);
        }

        public ObservableCollection<ActivityLogDataModel> ActivityLogList
        {
            get => _activityLogList;
            set => SetProperty(ref _activityLogList, value);
        }

        public ActivityDataModel SelectedActivity
        {
            get => _selectedActivity;
            set => SetProperty(ref _selectedActivity, value);
        }

        public ActivityLogDataModel SelectedLogActivity
        {
            get => _selectedLogActivity;
            set => SetProperty(ref _selectedLogActivity, value);
        }

        public string SelectedDateInString
        {
            get => _selectedDateInString;
            set => SetProperty(ref _selectedDateInString, value);
        }

        /// <summary>
        /// Time-of-day offset added to App.SelectedActivityDate, then converted to UTC, to build
        /// the start sent to the server; AddActivityEndTime does the same for the end.
        /// </summary>
        public TimeSpan AddActivityStartTime
        {
            get => _addActivityStartTime;
            set => SetProperty(ref _addActivityStartTime, value);
        }

        public TimeSpan AddActivityEndTime
        {
            get => _addActivityEndTime;
            set => SetProperty(ref _addActivityEndTime, value);
        }
        /// <summary>
        /// Set from CanEditStartDate when editing and true when adding; IsEndTimePickerEnable
        /// follows CanEditEndDate in the same way.
        /// </summary>
        public bool IsStartTimePickerEnable
        {
            get => _isStartTimePickerEnable;
            set => SetProperty(ref _isStartTimePickerEnable, value);
        }

        public bool IsEndTimePickerEnable
        {
            get => _isEndTimePickerEnable;
            set => SetProperty(ref _isEndTimePickerEnable, value);
        }

        public TrackCommand GetAllActivities { get; private set; }

        public TrackCommand GetAllActivityLogs { get; private set; }

        public TrackCommand OnActivityCreateOrUpdateClicked { get; set; }

        public TrackCommand OnCancelBtnClicked { get; set; }

        public TrackCommand OnPageAppearCalled { get; set; }

        #endregion

        #region Private Methods

        private void InitializeCommands()
        {
            // The commands wrap these private methods so the view can run them; GetAllActivities
            // and GetAllActivityLogs are also started from NavigatedTo.
            this.GetAllActivities = new TrackCommand(this, this.GetActivitiesList);
            this.GetAllActivityLogs = new TrackCommand(this, this.GetActivityLogList);
            this.OnActivityCreateOrUpdateClicked = new TrackCommand(this, CreateOrUpdateActivity);
            this.OnCancelBtnClicked = new TrackCommand(this, CancelClicked);
            this.OnPageAppearCalled = new TrackCommand(this, OnPageAppear);
        }

        /// <summary>
        /// Cancel the clicked.
        /// </summary>
        private async void CancelClicked()
        {
            // Stops the shared countdown timer before leaving the page.
            TimerHelper.StopCountDownTimer();
            await App.navigationService.PopAsync();
        }

        /// <summary>
        /// Get the activities list.
        /// </summary>
        /// <returns>list of activities</returns>
        private async Task GetActivitiesList()
        {
            this.IsBusy = true;

            // Uses the cached codes from the base class when they hold at least one item, and only
            // otherwise waits on a fetch.
            DriverActivityModel response =
                DriverActivityCodes != null && DriverActivityCodes?.Data?.Count > 0
                    ? DriverActivityCodes
                    : await GetDriverActivityCodes();

            if (response != null && response?.Data != null)
            {
                this.ActivitiesList = response.Data;
                // OnPageAppear has to run after ActivitiesList is set, because when editing it
                // looks up SelectedActivity in that list by ActivityCode.
                this.OnPageAppearCalled.Execute(null);
            }
            else
            {
                App.displayService.ShowAlert(
                TransportResource.Rx("Alert"), 
                TransportResource.Rx("Unable_To_Load_Data"),
                TransportResource.Rx("Ok"));
            }

            this.IsBusy = false;
        }

        /// <summary>
        /// Get the activity logs list.
        /// </summary>
        /// <returns>Activity log list</returns>
        private async Task GetActivityLogList()
        {
            this.IsBusy = true;

            // Asks for the logs of the selected day, sending its UTC value in the sortable "s"
            // form, for example 2000-01-01T05:30:00.
            var response = await this.GetDriverActivityLogList(App.SelectedActivityDate.ToUniversalTime().ToString("s"));

            if (response != null && response?.Data != null)
            {
                this.ActivityLogList = response.Data ?? new ObservableCollection<ActivityLogDataModel>();
            }
            else
            {
                App.displayService.ShowAlert(
                TransportResource.Rx("Alert"),
                TransportResource.Rx("Unable_To_Load_Data"),
                TransportResource.Rx("Ok"));
            }

            if (ActivityLogList?.Count > 0)
            {
                // Drops open entries that lack a start or an end, because the overlap check parses
                // both dates of every entry; ToList copies the matches first so the collection is
                // not changed while Where is still reading it.
                var itemsToRemove = ActivityLogList.Where(x => x.StartDate == null || x.EndDate == null);
                if (itemsToRemove != null && itemsToRemove.Count() > 0)
                {
                    foreach (var item in itemsToRemove.ToList())
                    {
                        this.ActivityLogList.Remove(item);
                    }
                }
            }

            this.IsBusy = false;
        }

        /// <summary>
        /// Creates the or update activity.
        /// </summary>
        private async void CreateOrUpdateActivity()
        {
            this.IsBusy = true;

            this.ActivityToAddSlotChecked = false;

            // Both bounds are the selected day plus the picker times, converted to UTC, so they
            // can be compared with the server dates parsed later.
            DateTime startDate = (App.SelectedActivityDate.Add(this.AddActivityStartTime)).ToUniversalTime();
            DateTime endDate = (App.SelectedActivityDate.Add(this.AddActivityEndTime)).ToUniversalTime();

            if (this.SelectedActivity != null)
            {
                // Each check shows its own alert when it fails, so this method shows nothing more
                // in that case; IsBusy is cleared on every path.
                if (IsSelectedTimeValid(startDate, endDate))
                {
                    if (!DoesConflictWithRunningActivity(startDate, endDate))
                    {
                        await CreateOrUpdateValidActivity(startDate, endDate);
                    }
                    else
                    {
                        App.displayService.ShowAlert(
                        TransportResource.Rx("Alert"),
                        TransportResource.Rx("Activity_Conflicts"),
                        TransportResource.Rx("Ok"));
                    }
                }
            }
            else
            {
                App.displayService.ShowAlert(
                TransportResource.Rx("Alert"),
                TransportResource.Rx("AddActivity_NoActivitySelected_Error"),
                TransportResource.Rx("Ok"));
            }

            this.IsBusy = false;
        }

        /// <summary>
        /// Check the selected time.
        /// </summary>
        /// <param name="startDate">start date.</param>
        /// <param name="endDate">end date.</param>
        /// <returns>return true if selected time is valid.</returns>
        private bool IsSelectedTimeValid(DateTime startDate, DateTime endDate)
        {
            // Only for today do start and end have to be no later than the current time; past days
            // skip these two checks.
            if (App.SelectedActivityDate == DateTime.Today)
            {
                if (DateTime.Compare(startDate, DateTime.Now.ToUniversalTime()) > 0)
                {
                    App.displayService.ShowAlert(
                    TransportResource.Rx("Alert"),
                    TransportResource.Rx("AddActivity_StartTime_MoreThan_CurrentTime_Error"),
                    TransportResource.Rx("Ok"));

                    return false;
                }

                if (DateTime.Compare(endDate, DateTime.Now.ToUniversalTime()) > 0)
                {
                    App.displayService.ShowAlert(
                      TransportResource.Rx("Alert"),
                      TransportResource.Rx("AddActivity_EndTime_MoreThan_CurrentTime_Error"),
                      TransportResource.Rx("Ok"));
                    return false;
                }
            }

            // An end equal to the start passes; only a start strictly after the end is rejected.
            if (DateTime.Compare(startDate, endDate) > 0)
            {
                App.displayService.ShowAlert(
                      TransportResource.Rx("Alert"),
                      TransportResource.Rx("AddActivity_EndDate_LessThan_StartDate_Error"),
                      TransportResource.Rx("Ok"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the or update valid activity.
        /// </summary>
        /// <param name="startDate">start date.</param>
        /// <param name="endDate">end date.</param>
        private async Task CreateOrUpdateValidActivity(DateTime startDate, DateTime endDate)
        {
            // A true result lets the save go ahead; false shows the conflict alert instead. The
            // date strings below are rebuilt from the same inputs as startDate and endDate, in the
            // "s" format the posts use.
            if (IsActivityConflictsWithOtherActivityPeriod(startDate, endDate))
            {
                string addActivityStartDate = (App.SelectedActivityDate.Add(this.AddActivityStartTime)).ToUniversalTime().ToString("s");
                string addActivityEndDate = (App.SelectedActivityDate.Add(this.AddActivityEndTime)).ToUniversalTime().ToString("s");

                ApiResponse response;

                // An update is posted only when the title matches the localized Edit_Activity text
                // and a log entry was passed in; every other case creates a new activity.
                if (this.PageTitle.Equals(TransportResource.Rx("Edit_Activity")) && this.SelectedLogActivity != null)
                {
                    response = await GetResponseForEditActivity(addActivityStartDate, addActivityEndDate);
                }
                else
                {
                    response = await this._driverActivityDataAccess.PostCreateDriverActivity(string.Empty, string.Empty, this.SelectedActivity.ActivityCode, addActivityStartDate, addActivityEndDate, this.Latitude, this.Longitude, string.Empty, tripId, loadId, Config.OnDutyStop?.StopID, city, state, countryName);
                }

                if (response != null)
                {
                    // Pops only when another page lies beneath this one; a null response keeps the
                    // page open and shows an alert.
                    if (App.Navigation.Navigation.NavigationStack.Count > 1)
                    {
                        await App.navigationService.PopAsync();
                    }
                }
                else
                {
                    App.displayService.ShowAlert(
                    TransportResource.Rx("Alert"),
                    TransportResource.Rx("Something_Went_Wrong"),
                    TransportResource.Rx("Ok"));
                }
            }
            else
            {
                App.displayService.ShowAlert(
                      TransportResource.Rx("Alert"),
                      TransportResource.Rx("Activity_Conflicts"),
                      TransportResource.Rx("Ok"));
            }
        }

        /// <summary>
        /// Determines whether [is activity conflicts with other activity period] [the specified selected start date].
        /// </summary>
        /// <param name="selectedStartDate">The selected start date.</param>
        /// <param name="selectedEndDate">The selected end date.</param>
        /// <returns>true if activity conflicts.</returns>
        private bool IsActivityConflictsWithOtherActivityPeriod(DateTime selectedStartDate, DateTime selectedEndDate)
        {
            // With no log list loaded, there is nothing to check against, so true is returned and
            // the save proceeds.
            if (this.ActivityLogList == null)
            {
                return true;
            }

            var startTime = selectedStartDate;

            if (this.SelectedLogActivity != null && this.ActivityLogList.Count > 0)
            {
                // When editing, the entry being edited is removed from the list, so its own old
                // times do not count against its new ones.
                var activity = this.ActivityLogList.FirstOrDefault(X => X.StartDriverActivityId == this.SelectedLogActivity.StartDriverActivityId);

                if (activity != null)
                {
                    this.ActivityLogList.Remove(activity);
                }
            }

            if (this.ActivityLogList.Count > 0)
            {
                // The first entry's EndDate and the last entry's StartDate bound the logged span.
                // A selection that starts after the first bound, or ends before the second, lies
                // outside every entry and returns true.
                var firstActivityStartTime = DateTime.ParseExact(this.ActivityLogList[0].EndDate, Config.DateTimeApiFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);

                // Getting last array end time
                var lastActivityEndTime = DateTime.ParseExact(this.ActivityLogList[this.ActivityLogList.Count - 1].StartDate, Config.DateTimeApiFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);

                if (DateTime.Compare(selectedStartDate, firstActivityStartTime) > 0)
                {
                    return true;
                }

                if (DateTime.Compare(selectedEndDate, lastActivityEndTime) < 0)
                {
                    return true;
                }

                // Example: with entries 10:00–11:00 and 08:00–09:00 in that order, a selection of
                // 09:15–09:45 ends before 10:00, so the first entry gives false. It then starts
                // after 09:00, so the second entry gives true. A selection of 08:30–09:30 instead
                // overlaps the second entry, which sets ActivityToAddSlotChecked, and the method
                // ends with false.
                foreach (var activity in this.ActivityLogList)
                {
                    var currentStartTime = activity.StartDate;
                    var currentEndTime = activity.EndDate;

                    if (!string.IsNullOrEmpty(currentStartTime) && !string.IsNullOrEmpty(currentEndTime))
                    {
                        var currentActivityStartTime =
                          DateTime.ParseExact(currentStartTime, Config.DateTimeApiFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);
                        var currentActivityEndTime =
                          DateTime.ParseExact(currentEndTime, Config.DateTimeApiFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);

                        if (this.IsTimeSlotToAddActivityAvailable(activity, startTime, currentActivityStartTime, currentActivityEndTime, selectedStartDate, selectedEndDate))
                        {
                            return true;
                        }

                        startTime = currentActivityStartTime;
                    }
                    else
                    {
                        // An entry with an empty date shows an alert and is skipped, but the loop
                        // goes on to the next entry.
                        App.displayService.ShowAlert(
                        TransportResource.Rx("Alert"),
                        TransportResource.Rx("Something_Went_Wrong"),
                        TransportResource.Rx("Ok"));
                    }
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// function to check whether can add new activity in the selected slot.
        /// </summary>
        /// <param name="activity">Activity Log.</param>
        /// <param name="operatingActivityStartTime">operating activity start time.</param>
        /// <param name="currentActivityStartTime">current activity start time.</param>
        /// <param name="currentActivityEndTime">current activity end time.</param>
        /// <param name="selectedStartDate">selected start date.</param>
        /// <param name="selectedEndDate">selected end date.</param>
        /// <returns>return true if time slot is available.</returns>
        private bool IsTimeSlotToAddActivityAvailable(ActivityLogDataModel activity, DateTime operatingActivityStartTime, DateTime currentActivityStartTime, DateTime currentActivityEndTime, DateTime selectedStartDate, DateTime selectedEndDate)
        {
            // A selection that ends before this entry starts gives no answer here, and the caller
            // moves on to the next entry.
            if (DateTime.Compare(selectedEndDate, currentActivityStartTime) < 0)
            {
                return false;
            }

            // A selection starting after this entry ends counts as free only while no earlier
            // entry has overlapped it.
            if (DateTime.Compare(selectedStartDate, currentActivityEndTime) > 0)
            {
                if (!this.ActivityToAddSlotChecked)
                {
                    return true;
                }
            }

            // Reached when the selection touches or overlaps this entry, or when the slot was
            // already marked as taken.
            this.ActivityToAddSlotChecked = true;

            return false;
        }

        /// <summary>
        /// Gets the response for edit activity.
        /// </summary>
        /// <param name="startDateString">The start date string.</param>
        /// <param name="endDatStringe">The end dat stringe.</param>
        /// <returns>Task.</returns>
        private async Task<ApiResponse> GetResponseForEditActivity(string startDateString, string endDatStringe)
        {
            // A start that cannot be edited is sent as the stored StartDate together with the new
            // end. Otherwise, an end that cannot be edited is sent as the stored EndDate together
            // with the new start. When neither can be edited, this first branch is the one that
            // runs.
            if (!this.SelectedLogActivity.CanEditStartDate)
            {
                return await this._driverActivityDataAccess.PostUpdateDriverActivity(this.SelectedLogActivity.StartDriverActivityId, this.SelectedLogActivity.EndDriverActivityId, this.SelectedActivity.ActivityCode, this.SelectedLogActivity.StartDate, endDatStringe, this.Latitude, this.Longitude, string.Empty, tripId, loadId, Config.OnDutyStop?.StopID, city, state, countryName, this.SelectedLogActivity.Id);
            }
            else if (!this.SelectedLogActivity.CanEditEndDate)
            {
                return await this._driverActivityDataAccess.PostUpdateDriverActivity(this.SelectedLogActivity.StartDriverActivityId, this.SelectedLogActivity.EndDriverActivityId, this.SelectedActivity.ActivityCode, startDateString, this.SelectedLogActivity.EndDate, this.Latitude, this.Longitude, string.Empty, tripId, loadId, Config.OnDutyStop?.StopID, city, state, countryName, this.SelectedLogActivity.Id);
            }
            else
            {
                return await this._driverActivityDataAccess.PostUpdateDriverActivity(this.SelectedLogActivity.StartDriverActivityId, this.SelectedLogActivity.EndDriverActivityId, this.SelectedActivity.ActivityCode, startDateString, endDatStringe, this.Latitude, this.Longitude, string.Empty, tripId, loadId, Config.OnDutyStop?.StopID, city, state, countryName, this.SelectedLogActivity.Id);
            }
        }

        /// <summary>
        /// function to check activity conflicts with the running activity.
        /// </summary>
        /// <param name="startDate">start date.</param>
        /// <param name="endDate">end date.</param>
        /// <returns>return true if conflicts.</returns>
        private bool DoesConflictWithRunningActivity(DateTime startDate, DateTime endDate)
        {
            // With no running activity, or one with no start date, there is nothing to clash with.
            if (CurrentActivity == null)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(CurrentActivity.StartDate))
            {
                DateTime currentActivityStartDate = DateTime.ParseExact(CurrentActivity.StartDate, Config.DateTimeApiFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);

                // Example: a running activity that started at 14:00 and a selection ending at
                // 14:30 clash; a selection ending exactly at 14:00 does not.
                if (DateTime.Compare(endDate, currentActivityStartDate) > 0)
                {
                    return true;
                }
            }
            else
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Called when [page appear].
        /// </summary>
        private void OnPageAppear()
        {
            try
            {
                // For today the label shows the localized word and the long date in brackets;
                // other days show only the long date.
                if (App.SelectedActivityDate == DateTime.Today)
                {
                    this.SelectedDateInString = TransportResource.Rx("Today") + " (" + App.SelectedActivityDate.ToString("D") + ")";
                }
                else
                {
                    this.SelectedDateInString = App.SelectedActivityDate.ToString("D");
                }

                if (SelectedLogActivity != null)
                {
                    this.IsStartTimePickerEnable = this.SelectedLogActivity.CanEditStartDate;
                    this.IsEndTimePickerEnable = this.SelectedLogActivity.CanEditEndDate;

                    // Find leaves SelectedActivity null when no loaded code matches the entry's
                    // ActivityCode.
                    this.SelectedActivity = ActivitiesList.ToList().Find(x => x.ActivityCode == this.SelectedLogActivity.ActivityCode);

                    // The stored dates are converted to local time before their time of day fills
                    // the pickers, the reverse of the UTC conversion used on save.
                    var viewStartDate = DateTime.ParseExact(this.SelectedLogActivity?.StartDate, Config.DateTimeApiFormat, CultureInfo.InvariantCulture, DateTimeStyles.None).ToLocalTime();
                    this.AddActivityStartTime = viewStartDate.TimeOfDay;

                    var viewEndDate = DateTime.ParseExact(this.SelectedLogActivity?.EndDate, Config.DateTimeApiFormat, CultureInfo.InvariantCulture, DateTimeStyles.None).ToLocalTime();
                    this.AddActivityEndTime = viewEndDate.TimeOfDay;
                }
                else
                {
                    // When adding, both pickers are enabled and the times are left as they were.
                    this.IsStartTimePickerEnable = true;
                    this.IsEndTimePickerEnable = true;
                }
            }
            catch (Exception)
            {
                App.displayService.ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
            }
        }

        #endregion

        /// <summary>
        /// Executes when [navigated to].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);

            if (parameter == null)
            {
                return;
            }

            var recivedParameters = parameter as Dictionary<string, object>;

            // The page loads only when all three keys are present; otherwise the parameter is
            // ignored after the base call.
            if (recivedParameters.ContainsKey("PageTitle") && recivedParameters.ContainsKey("SelectedActivityLog") && recivedParameters.ContainsKey("CurrentActivity"))
            {
                this.PageTitle = recivedParameters["PageTitle"] as string;
               
                this.SelectedLogActivity = recivedParameters["SelectedActivityLog"] as ActivityLogDataModel;
                this.CurrentActivity = recivedParameters["CurrentActivity"] as ActivityLogDataModel;
                // The button reads Save when editing and Submit when adding, chosen by the same
                // title comparison used on save.
                this.BtnSaveText = this.PageTitle.Equals(TransportResource.Rx("Edit_Activity")) ? TransportResource.Rx("Save") : TransportResource.Rx("Submit");
                this.GetAllActivities.Execute(null);
                this.GetAllActivityLogs.Execute(null);
            }
        }

        /// <summary>
        /// Executes when [pop to].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);

            // Coming back to the page runs the same setup again with the parameter kept by the
            // base class, which reloads the codes and the logs.
            this.NavigatedTo(this.parameter);
        }
    }
}
