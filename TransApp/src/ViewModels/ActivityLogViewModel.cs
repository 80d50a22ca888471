/*
 * Drives the driver activity log screen by loading one day's logged activities and the driver's
 * in-progress activity, then switching between a data layout and an empty layout. The viewed day
 * lives in the app-wide App.SelectedActivityDate. The previous and next commands shift that date
 * by one day, reload the list, relabel the header, and decide from the server's past-days setting
 * whether adding is allowed. Assigning SelectedLogActivity opens a details modal, from which an
 * entry can be deleted or edited; add and edit both push AddOrEditActivityPage with a parameter
 * dictionary. NavigatedTo and PopTo reload both the list and the current activity whenever the
 * page is shown or returned to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Model.UserProfile;
using TransApp.Services;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views.Pages;
using Xamarin.Forms;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Localization;
using System.Globalization;

namespace TransApp.ViewModels
{
    /// <summary>
    /// IsBusy, CurrentActivity, IsActivityInProgress, DriverActivityCodes, tripId, loadId and the
    /// API helpers used below are not declared here and are inherited from ActivitiesBaseViewModel.
    /// </summary>
    public class ActivityLogViewModel : ActivitiesBaseViewModel
    {
        #region Fields

        /// <summary>
        /// Read once in the constructor; if App.UserPersonaData is null this stays null, and
        /// HideShowAddActivityFeature then leaves the add controls as they are.
        /// </summary>
        private readonly ServerParameters serverParam;
        /// <summary>
        /// Opacity of the next-day icon: dimmed to 0.4 while the selected date is today, and full
        /// 1.0 for any earlier date.
        /// </summary>
        private readonly double DisabledOpacity = 0.4;
        private readonly double EnabledOpacity = 1.0;
        private ObservableCollection<ActivityLogDataModel> _activityLogList;
        private ActivityLogDataModel _selectedLogActivity;
        private string _selectedLogActivityTitle;
        private string _selectedLogActivityDescription;
        private string _selectedLogActivityStartTime;
        private string _selectedLogActivityEndTime;
        private string _selectedDateInString;
        private bool _isDataLayoutVisible;
        private bool _isNoDataLayoutVisible;
        private bool _isModalVisible;
        /// <summary>
        /// While true, GetActivityLogList and GetInProgressDriverActivity set IsBusy to false
        /// instead of true, so a pull-to-refresh doesn't also raise the busy state.
        /// </summary>
        private bool _isPullToRefreshFlag;
        private double _NextIconOpacity;
        private bool _isNextIconEnabled;
        private bool _IsAddActivityBtnEnabled;
        private bool _IsShowAddActivityIcon;

        #endregion

        #region Constructors
        public ActivityLogViewModel()
        {
            // Each construction resets the shared selected date to today, so the next icon starts
            // disabled and the header reads "Today (...)".
            PageTitle = TransportResource.Rx("Activity_Log");
            InitializeCommands();
            GetCurrentLocation();
            App.SelectedActivityDate = DateTime.Today;
            NextIconOpacity = DisabledOpacity;
            IsNextIconEnabled = false;
            SelectedDateInString = $"{TransportResource.Rx("Today")} ({GetDateBasedOnCulture(App.SelectedActivityDate)})";
            IsAddActivityBtnEnabled = true;
            IsShowAddActivityIcon = true;
            serverParam = App.UserPersonaData?.ServerParameters;
            // Config.OnDutyLoadOrTripId goes into loadId or tripId depending on whether the
            // on-duty type is "Load" or "Trip"; for any other type both keep their current values.
            // Both ids are later passed to EndActivityAPI.
            if (GenericHelper.AreEqual(Config.CurrentOnDutyLoadType, "Load"))
            {
                loadId = Config.OnDutyLoadOrTripId;
            }
            else if (GenericHelper.AreEqual(Config.CurrentOnDutyLoadType, "Trip"))
            {
                tripId = Config.OnDutyLoadOrTripId;
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Conveting selected date to text
        /// </summary>
        /// <param name="selectedActivityDate"></param>
        /// <returns></returns>
        public string GetDateBasedOnCulture(DateTime selectedActivityDate)
        {
            // Only the Thai culture gets a custom form: the DayOfWeek enum name, a comma, the
            // localized month resource, a space, then the long date pattern. Every other culture
            // returns only ToString("D") in the current culture. DateTime.Month is always 1 to 12,
            // so one case always fills selectedMonth.
            if (CultureInfo.CurrentCulture.Name == Config.ThaiCultureName)
            {
                string selectedMonth = string.Empty;
                switch (selectedActivityDate.Month)
                {
                    case 1:
                        selectedMonth = TransportResource.Rx("Jan_Month");
                        break;
                    case 2:
                        selectedMonth = TransportResource.Rx("Feb_Month");
                        break;
                    case 3:
                        selectedMonth = TransportResource.Rx("Mar_Month");
                        break;
                    case 4:
                        selectedMonth = TransportResource.Rx("Apr_Month");
                        break;
                    case 5:
                        selectedMonth = TransportResource.Rx("May_Month");
                        break;
                    case 6:
                        selectedMonth = TransportResource.Rx("Jun_Month");
                        break;
                    case 7:
                        selectedMonth = TransportResource.Rx("Jul_Month");
                        break;
                    case 8:
                        selectedMonth = TransportResource.Rx("Aug_Month");
                        break;
                    case 9:
                        selectedMonth = TransportResource.Rx("Sep_Month");
                        break;
                    case 10:
                        selectedMonth = TransportResource.Rx("Oct_Month");
                        break;
                    case 11:
                        selectedMonth = TransportResource.Rx("Nov_Month");
                        break;
                    case 12:
                        selectedMonth = TransportResource.Rx("Dec_Month");
                        break;
                }

                // DayOfWeek interpolates as the English enum name whatever the culture, so a
                // Monday in March gives "Monday,<Mar_Month text> <long date>".
                return $"{selectedActivityDate.DayOfWeek},{selectedMonth} {selectedActivityDate.ToString("D")}";
            }
            else
            {
                return selectedActivityDate.ToString("D");
            }
        }
        #endregion

        #region Properties
        public ObservableCollection<ActivityLogDataModel> ActivityLogList
        {
            get => _activityLogList;
            set => SetProperty(ref _activityLogList, value);
        }

        /// <summary>
        /// Every assignment, including null and reassigning the same item, executes
        /// GetSelectedActivityLogsData, because the call doesn't depend on SetProperty's result. So
        /// clearing the selection in OnPopUpClosed runs it too.
        /// </summary>
        public ActivityLogDataModel SelectedLogActivity
        {
            get => _selectedLogActivity;
            set
            {
                SetProperty(ref _selectedLogActivity, value);
                GetSelectedActivityLogsData.Execute(null);
            }
        }

        public string SelectedLogActivityTitle
        {
            get => _selectedLogActivityTitle;
            set => SetProperty(ref _selectedLogActivityTitle, value);
        }

        public string SelectedLogActivityDescription
        {
            get => _selectedLogActivityDescription;
            set => SetProperty(ref _selectedLogActivityDescription, value);
        }

        public string SelectedLogActivityStartTime
        {
            get => _selectedLogActivityStartTime;
            set => SetProperty(ref _selectedLogActivityStartTime, value);
        }

        public string SelectedLogActivityEndTime
        {
            get => _selectedLogActivityEndTime;
            set => SetProperty(ref _selectedLogActivityEndTime, value);
        }

        public string SelectedDateInString
        {
            get => _selectedDateInString;
            set => SetProperty(ref _selectedDateInString, value);
        }

        public bool IsDataLayoutVisible
        {
            get => _isDataLayoutVisible;
            set => SetProperty(ref _isDataLayoutVisible, value);
        }

        public bool IsNoDataLayoutVisible
        {
            get => _isNoDataLayoutVisible;
            set => SetProperty(ref _isNoDataLayoutVisible, value);
        }

        public bool IsModalVisible
        {
            get => _isModalVisible;
            set => SetProperty(ref _isModalVisible, value);
        }

        public bool IsPullToRefreshFlag
        {
            get => _isPullToRefreshFlag;
            set => SetProperty(ref _isPullToRefreshFlag, value);
        }
        public double NextIconOpacity
        {
            get => _NextIconOpacity;
            set => SetProperty(ref _NextIconOpacity, value);
        }

        public bool IsNextIconEnabled
        {
            get => _isNextIconEnabled;
            set => SetProperty(ref _isNextIconEnabled, value);
        }

        public bool IsAddActivityBtnEnabled
        {
            get => _IsAddActivityBtnEnabled;
            set => SetProperty(ref _IsAddActivityBtnEnabled, value);
        }

        public bool IsShowAddActivityIcon
        {
            get => _IsShowAddActivityIcon;
            set => SetProperty(ref _IsShowAddActivityIcon, value);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Methods here trigger reloads with Execute(null): GetAllActivityLogs reloads the list for
        /// App.SelectedActivityDate, and GetCurrentDriverActivity refreshes the in-progress
        /// activity.
        /// </summary>
        public TrackCommand GetAllActivityLogs { get; private set; }
        public TrackCommand GetSelectedActivityLogsData { get; private set; }
        public TrackCommand GetCurrentDriverActivity { get; private set; }

        public TrackCommand OnPreviousBtnClicked { get; set; }

        public TrackCommand OnNextBtnClicked { get; set; }

        public TrackCommand OnActivityEndClicked { get; set; }

        public TrackCommand OnActivityDeleteClicked { get; set; }

        public TrackCommand OnActivityEditClicked { get; set; }

        public TrackCommand OnActivityAddClicked { get; set; }
        public TrackCommand RefreshListCommand { get; private set; }
        public TrackCommand PopUpCloseCommand { get; private set; }
        #endregion

        #region Command Methods
        /// <summary>
        /// Initialize Track Commands
        /// </summary>
        private void InitializeCommands()
        {

            // Runs in the constructor, before anything else can call Execute. The
            // SelectedLogActivity setter, NavigatedTo and the reload paths use these properties
            // without null checks.
            GetAllActivityLogs = new TrackCommand(this, GetActivityLogList);
            GetSelectedActivityLogsData = new TrackCommand(this, SetSelectedActivityLogData);
            GetCurrentDriverActivity = new TrackCommand(this, GetInProgressDriverActivity);
            OnPreviousBtnClicked = new TrackCommand(this, GetPreviousDaysActivityLogs);
            OnNextBtnClicked = new TrackCommand(this, GetNextDaysActivityLogs);
            OnActivityEndClicked = new TrackCommand(this, EndActivity);
            OnActivityDeleteClicked = new TrackCommand(this, DeleteActivity);
            OnActivityEditClicked = new TrackCommand(this, EditActivity);
            OnActivityAddClicked = new TrackCommand(this, AddActivity);
            RefreshListCommand = new TrackCommand(this, OnPullToRefresh);
            PopUpCloseCommand = new TrackCommand(this, OnPopUpClosed);
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Apply UI changes based on driver activity availability
        /// </summary>
        private void ApplyUIChanges()
        {
            // The data layout shows when the day has at least one entry or an activity is running.
            // A null list counts as empty because the lifted comparison null > 0 is false. The two
            // flags are always opposite.
            IsDataLayoutVisible = ActivityLogList?.Count > 0 || IsActivityInProgress;
            IsNoDataLayoutVisible = !IsDataLayoutVisible;
        }

        /// <summary>
        /// Get activity logs.
        /// </summary>
        /// <returns></returns>
        private async Task GetActivityLogList()
        {
            // The busy indicator is skipped during pull-to-refresh, and IsBusy is set back to
            // false at the end whatever the outcome.
            IsBusy = !IsPullToRefreshFlag;
            // get the activity log list from the API and store it in ActivityLogList
            var apiResponse = await GetDriverActivityLogList(App.SelectedActivityDate.ToUniversalTime().ToString("s"));
            // A null response and a response with null Data are handled alike: the list becomes an
            // empty collection and the same not-found alert is shown.
            if (apiResponse != null)
            {
                if (apiResponse?.Data != null)
                {
                    // Entries without a description take one from the cached activity codes by
                    // matching ActivityCode. If the codes are missing or nothing matches, the
                    // description stays null.
                    foreach (var item in apiResponse.Data)
                    {
                        if (string.IsNullOrEmpty(item.ActivityDesc))
                            item.ActivityDesc = DriverActivityCodes?.Data?.FirstOrDefault(x => x.ActivityCode == item.ActivityCode)?.ActivityDesc;
                    }

                    ActivityLogList = apiResponse.Data ?? new ObservableCollection<ActivityLogDataModel>();
                }
                else
                {
                    ActivityLogList = new ObservableCollection<ActivityLogDataModel>();
                    App.displayService.ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Driver_ActivityLog_List_Not_Found"), TransportResource.Rx("Ok"));
                }
            }
            else
            {

                ActivityLogList = new ObservableCollection<ActivityLogDataModel>();
                // alert for API fail.
                App.displayService.ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Driver_ActivityLog_List_Not_Found"), TransportResource.Rx("Ok"));
            }

            // if the list is not empty, remove the items with start and end time as null.
            if (ActivityLogList?.Count > 0)
            {
                // FindAll runs on a ToList copy, so the ObservableCollection isn't changed while
                // it is being enumerated. Each Remove raises its own change notification. An entry
                // with StartDate set and EndDate null is dropped just like one missing both.
                var activityLogNoStartEndTimeList = ActivityLogList.ToList().FindAll(x => x.StartDate == null || x.EndDate == null);
                foreach (var item in activityLogNoStartEndTimeList)
                {
                    // remove this item from ActivityLogList
                    ActivityLogList.Remove(item);
                }
            }

            // Runs after the filtering, so both layout flags reflect the entries that remain in
            // the list.
            ApplyUIChanges();
            IsBusy = false;
        }

        /// <summary>
        /// Get the current driver activity.
        /// </summary>
        /// <returns></returns>
        private async Task GetInProgressDriverActivity()
        {
            // Same busy-handling rule as GetActivityLogList: suppressed during pull-to-refresh and
            // cleared at the end.
            IsBusy = !IsPullToRefreshFlag;
            // get the latest activity log from the API and store it in CurrentActivity.
            var apiResponse = await _driverActivityDataAccess.GetCurrentDriverActivity();
            if (apiResponse != null)
            {
                // Any non-null Data counts as an activity in progress, and its ActivityCode
                // becomes the displayed title.
                if (apiResponse?.Data != null)
                {
                    IsActivityInProgress = true;
                    CurrentActivity = apiResponse.Data;
                    CurrentActivityTitle = CurrentActivity?.ActivityCode;

                    // get the description from API itself
                    if (!string.IsNullOrEmpty(CurrentActivity?.ActivityDesc))
                    {
                        CurrentActivityDescription = CurrentActivity?.ActivityDesc;
                    }
                    else
                    {
                        // if the description is not present in the response, take it from the stored codes.
                        if (DriverActivityCodes != null)
                        {
                            // If the cached codes are null or empty, CurrentActivityDescription
                            // keeps its previous value. If codes exist but none matches,
                            // FirstOrDefault yields null and the description becomes null.
                            if (DriverActivityCodes.Data?.Count > 0)
                            {
                                CurrentActivityDescription = DriverActivityCodes.Data?.FirstOrDefault(x => x.ActivityCode == CurrentActivity?.ActivityCode)?.ActivityDesc;
                            }
                        }
                    }

                    CurrentActivityStartTime = CurrentActivity?.StartDate;
                    CurrentActivityEndTime = CurrentActivity?.EndDate;
                    // The icon path uses the lowercased code, so a code "Break" gives
                    // "<IconPath>.break.svg". A null title yields a path ending in "..svg".
                    CurrentActivityImageSource = $"{ImageConstants.IconPath}.{CurrentActivityTitle?.ToLower()}.svg";
                }
                else
                {
                    // A missing activity and a failed call both leave IsActivityInProgress false,
                    // so ApplyUIChanges then depends on the list alone.
                    CurrentActivity = null;
                    IsActivityInProgress = false;
                }
            }
            else
            {
                CurrentActivity = null;
                IsActivityInProgress = false;
            }
            ApplyUIChanges();
            IsBusy = false;
        }


        /// <summary>
        /// Selected Activity Log.
        /// </summary>
        private void SetSelectedActivityLogData()
        {
            // The details modal opens only for dates where adding is allowed (see
            // HideShowAddActivityFeature). Otherwise the selection is stored but nothing is shown.
            if (!IsShowAddActivityIcon)
            {
                return;
            }
            
            SelectedLogActivityTitle = SelectedLogActivity?.ActivityCode;
            SelectedLogActivityDescription = SelectedLogActivity?.ActivityDesc;
            SelectedLogActivityStartTime = SelectedLogActivity?.StartDate;
            SelectedLogActivityEndTime = SelectedLogActivity?.EndDate;

            IsModalVisible = true;
            SelectedActivityImageSource = $"{ImageConstants.IconPath}.{SelectedLogActivityTitle?.ToLower()}.svg";
        }

        /// <summary>
        /// Get activity logs of previous day
        /// </summary>
        private void GetPreviousDaysActivityLogs()
        {
            // When offline, the date stays unchanged and only the not-connected alert appears.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // AddDays keeps the midnight time taken from DateTime.Today, which the cutoff
            // comparison in HideShowAddActivityFeature relies on.
            App.SelectedActivityDate = App.SelectedActivityDate.AddDays(-1);
            GetDataForSelectedDateAndChangeDate();
            HideShowAddActivityFeature();
        }

        /// <summary>
        /// Get activity logs of next day
        /// </summary>
        private void GetNextDaysActivityLogs()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // The UI can't move past today this way, because GetDataForSelectedDateAndChangeDate
            // disables the next icon once today is reached.
            App.SelectedActivityDate = App.SelectedActivityDate.AddDays(1);
            GetDataForSelectedDateAndChangeDate();
            HideShowAddActivityFeature();
        }

        /// <summary>
        /// Hide the add activity feature if the date is older than the editable past days
        /// </summary>
        private void HideShowAddActivityFeature()
        {
            // old activities edit allowed ; based on back dated days
            // DRVR_ACTIVITY_PAST_DAYS_EDITABLE = 0 : No posting allowed for back dated.
            // Need to add/remove button based on this configuration.
            if (!string.IsNullOrWhiteSpace(serverParam?.DRVR_ACTIVITY_PAST_DAYS_EDITABLE))
            {
                if (int.TryParse(serverParam?.DRVR_ACTIVITY_PAST_DAYS_EDITABLE, out int repetitiveDays))
                {
                    // The cutoff is now minus (setting + 1) days, compared against a midnight
                    // date. With a setting of 2 at 14:00, the cutoff is 14:00 three days ago: two
                    // days back passes and three days back fails. A setting of 0 allows only today
                    // among past days. A non-numeric value leaves both flags unchanged.
                    var editEnable = App.SelectedActivityDate >= DateTime.Now.AddDays(-repetitiveDays - 1);
                    IsAddActivityBtnEnabled = editEnable;
                    IsShowAddActivityIcon = editEnable;
                }
            }
        }

        /// <summary>
        /// Selected Date to load its data
        /// </summary>
        private void GetDataForSelectedDateAndChangeDate()
        {
            // The list is loaded for App.SelectedActivityDate, so callers must change that date
            // before calling this.
            GetAllActivityLogs.Execute(null);
            SelectedDateInString = GetDateBasedOnCulture(App.SelectedActivityDate);
            // Equality with DateTime.Today holds because the date only moves in whole days from
            // today's midnight. The plain label set above is then replaced with the "Today (...)"
            // form.
            if (App.SelectedActivityDate == DateTime.Today)
            {
                NextIconOpacity = DisabledOpacity;
                IsNextIconEnabled = false;
                SelectedDateInString = $"{TransportResource.Rx("Today")} ({GetDateBasedOnCulture(App.SelectedActivityDate)})";
            }
            else
            {
                NextIconOpacity = EnabledOpacity;
                IsNextIconEnabled = true;
            }
        }

        /// <summary>
        /// RefreshView content api call
        /// </summary>
        /// <param name="obj">Action referred</param>
        private void OnPullToRefresh(object obj)
        {
            // GetActivityLogList reads this flag on its first line, before any await. Resetting it
            // right after Execute therefore counts on that read happening during the Execute call.
            IsPullToRefreshFlag = true;
            // get the activity log list for that date.
            GetAllActivityLogs.Execute(null);
            IsPullToRefreshFlag = false;
        }

        /// <summary>
        /// Hide the Activity log details view, once closed
        /// </summary>
        /// <param name="obj"> Pop Up sender</param>
        private void OnPopUpClosed(object obj)
        {
            // Clearing the selection reruns GetSelectedActivityLogsData, which can set
            // IsModalVisible back to true. That is why the modal is hidden only after the
            // selection is cleared.
            SelectedLogActivity = null;
            IsModalVisible = false;
        }

        /// <summary>
        /// End Activity
        /// </summary>
        private async void EndActivity()
        {
            // calling the api for adding and updating activity
            var response = await EndActivityAPI(CurrentActivity.ActivityCode, Latitude, Longitude,
                       string.Empty, tripId, loadId, Config.OnDutyStop?.StopID,
                       city, state, countryName, CurrentActivity.Id);

            // CurrentActivity must be non-null, since its ActivityCode and Id are read above
            // without checks. On success, both the in-progress activity and the day's list reload;
            // a null response only shows an alert and leaves both as they are.
            if (response != null)
            {
                GetCurrentDriverActivity.Execute(null);
                GetAllActivityLogs.Execute(null);
            }
            else
            {
                // alert for API fail.
                App.displayService.ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
            }
        }

        /// <summary>
        /// Delete Activity
        /// </summary>
        private async void DeleteActivity()
        {
            // The modal closes and busy shows before the call. SelectedLogActivity must still hold
            // the chosen entry, because its ids are read without null checks.
            IsModalVisible = false;
            IsBusy = true;
            var response = await _driverActivityDataAccess.PostDeleteDriverActivity(
                SelectedLogActivity.StartDriverActivityId, 
                SelectedLogActivity.EndDriverActivityId, 
                string.Empty, 
                string.Empty, 
                string.Empty, 
                string.Empty, 
                string.Empty, 
                string.Empty,
                SelectedLogActivity.Id);

            // On success IsBusy isn't cleared here; the GetActivityLogList reload it triggers sets
            // it false when done. On failure it is cleared directly below.
            if (response != null)
            {
                GetAllActivityLogs.Execute(null);
                // alert for deletion success.
                App.displayService.ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Activity_Deleted"), TransportResource.Rx("Ok"));
            }
            else
            {
                // alert for API fail.
                App.displayService.ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                IsBusy = false;
            }
        }

        /// <summary>
        /// Edit Activity
        /// </summary>
        private async void EditActivity()
        {
            IsModalVisible = false;
            // Editing is refused only when both the start and end dates are locked; if either is
            // editable, the page opens.
            if (!SelectedLogActivity.CanEditStartDate && !SelectedLogActivity.CanEditEndDate)
            {
                App.displayService.ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Non_Editable_Activity_Message"), TransportResource.Rx("Ok"));
            }
            else
            {
                // The page is resolved from the container and gets the title, the chosen log entry
                // and the running activity through the parameter dictionary.
                AddOrEditActivityPage addorEditActivityPage = IocHelper.Resolve<AddOrEditActivityPage>();
                var parameters = new Dictionary<string, object>
                {
                    {"PageTitle", TransportResource.Rx("Edit_Activity")},
                    {"SelectedActivityLog", SelectedLogActivity },
                    { "CurrentActivity", CurrentActivity}
                };

                await App.navigationService.PushAsync(addorEditActivityPage, parameters);
            }
        }

        /// <summary>
        /// Add Activity
        /// </summary>
        private async void AddActivity()
        {
            // Same navigation as EditActivity but with the Add_Activity title and a null
            // SelectedActivityLog entry. No editable-date check is made in this method.
            AddOrEditActivityPage addorEditActivityPage = IocHelper.Resolve<AddOrEditActivityPage>();
            var parameters = new Dictionary<string, object>
            {
                {"PageTitle", TransportResource.Rx("Add_Activity")},
                {"SelectedActivityLog", null },
                { "CurrentActivity", CurrentActivity}
            };

            await App.navigationService.PushAsync(addorEditActivityPage, parameters);
        }

        /// <inheritDoc />
        public override void NavigatedTo(object parameter = null)
        {
            // Each arrival closes any open details modal and reloads both the list and the
            // in-progress activity. App.SelectedActivityDate isn't reset here, so the day being
            // viewed is kept.
            base.NavigatedTo(parameter);
            IsModalVisible = false;
            GetAllActivityLogs.Execute(null);
            GetCurrentDriverActivity.Execute(null);
        }

        /// <inheritDoc />
        public override void PopTo(object parameter = null)
        {
            // When a page pushed from here, such as AddOrEditActivityPage, is popped, NavigatedTo
            // is replayed with the stored parameter so both data sets reload.
            base.PopTo(parameter);
            NavigatedTo(this.parameter);
        }
        #endregion
    }
}
