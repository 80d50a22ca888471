/*
 * Drives the driver activity screen: it loads the list of activity codes, shows the activity now
 * running, and starts or ends activities through server calls. The constructor takes the trip or
 * load id from the on-duty values in Config. Every start and end call sends that id together with
 * the on-duty stop id and the location values Latitude, Longitude, city, state and countryName.
 * NavigatedTo runs one command that fetches the running activity and one that fetches the code
 * list, and PopTo reruns NavigatedTo, so the screen refreshes on each return. Starting a different
 * activity while one runs first ends the running one, and the new one starts only if that end call
 * returns a result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TransApp.ViewModels
{
    /// <summary>
    /// Adds a bindable list, a selection and four commands on top of the activity state and server
    /// calls it inherits.
    /// </summary>
    public class ActivitiesViewModel : ActivitiesBaseViewModel
    {

        #region Properties
        private ObservableCollection<ActivityDataModel> _activitiesList;
        /// <summary>
        /// GetActivitiesList replaces this collection as a whole rather than filling it item by
        /// item.
        /// </summary>
        public ObservableCollection<ActivityDataModel> ActivitiesList
        {
            get { return _activitiesList; }
            set { SetProperty(ref _activitiesList, value); }
        }

        private ActivityDataModel _selectedActivity;
        public ActivityDataModel SelectedActivity
        {
            get { return _selectedActivity; }
            set { SetProperty(ref _selectedActivity, value); }
        }
        #region Commands

        //Get All Activity List
        public TrackCommand GetAllActivities { get; private set; }

        //Get Current Driver Activity
        public TrackCommand GetCurrentDriverActivity { get; private set; }

        //Start On Duty
        public TrackCommand<ActivityDataModel> OnActivityStartClicked { get; set; }

        //End On Duty
        public TrackCommand OnActivityEndClicked { get; set; }

        #endregion

        #endregion
        #region Constructor

        public ActivitiesViewModel()
        {
            PageTitle = TransportResource.Rx("Activity");
            InitializeCommands();
            GetCurrentLocation();
            // Starts as not running; the real state arrives only when NavigatedTo fetches the
            // current activity.
            IsActivityInProgress = false;
            // For a Load, the on-duty id goes into loadId and tripId is not set here; for a Trip,
            // the reverse; for any other type, including the empty start value, neither id is set
            // by this constructor.
            if (GenericHelper.AreEqual(Config.CurrentOnDutyLoadType, "Load"))
            {
                loadId = Config.OnDutyLoadOrTripId;
            }
            else if (GenericHelper.AreEqual(Config.CurrentOnDutyLoadType, "Trip"))
            {
                tripId = Config.OnDutyLoadOrTripId;
            }
        }

        /// <summary>
        /// Wraps each async method in a TrackCommand bound to this view model; NavigatedTo and the
        /// start and end flows go through these commands rather than calling the methods directly.
        /// </summary>
        private void InitializeCommands()
        {

            GetAllActivities = new TrackCommand(this, async () =>
            {
                await GetActivitiesList();
            });
            GetCurrentDriverActivity = new TrackCommand(this, async () =>
            {
                await GetInProgressDriverActivity();
            });


            OnActivityStartClicked = new TrackCommand<ActivityDataModel>(this, async (data) =>
            {
                await StartActivity(data);
            });
            OnActivityEndClicked = new TrackCommand(this, async () =>
            {
                await EndActivity();
            });

        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Get Activities List
        /// </summary>
        /// <returns>Task Complete</returns>
        private async Task GetActivitiesList()
        {
            IsBusy = true;

            // Reuses the activity codes already held when they contain at least one entry; a null
            // or empty list leads to a fresh fetch through GetDriverActivityCodes.
            var response = (DriverActivityCodes != null && DriverActivityCodes?.Data?.Count > 0) ? DriverActivityCodes : await GetDriverActivityCodes();
            // When neither source has data, ActivitiesList keeps its previous contents and an
            // alert is shown instead.
            if (response != null && response?.Data != null)
            {
                ActivitiesList = response.Data ?? new ObservableCollection<ActivityDataModel>();
            }
            else
                App.displayService.ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Driver_Activity_List_Not_Found"), TransportResource.Rx("Ok"));
            IsBusy = false;
        }

        /// <summary>
        /// Get In Progress Driver Activity
        /// </summary>
        /// <returns>Task Complete</returns>
        private async Task GetInProgressDriverActivity()
        {
            IsBusy = true;

            var response = await _driverActivityDataAccess.GetCurrentDriverActivity();
            if (response != null && response?.Data != null)
            {
                IsActivityInProgress = true;
                // Cleared first; the icon path is rebuilt at the end from the new activity code.
                CurrentActivityImageSource = string.Empty;
                CurrentActivity = response.Data;
                CurrentActivityTitle = CurrentActivity?.ActivityCode;
                // The description comes from the response when it is present, and otherwise from
                // the matching entry in the cached code list; with neither, it keeps its previous
                // value.
                if (!string.IsNullOrEmpty(CurrentActivity?.ActivityDesc))
                {
                    CurrentActivityDescription = CurrentActivity?.ActivityDesc;
                }
                else if (DriverActivityCodes != null)
                {
                    if (DriverActivityCodes.Data?.Count > 0)
                    {
                        // Matches by plain equality on ActivityCode, so no match, or a different
                        // letter case, gives a null description.
                        CurrentActivityDescription = DriverActivityCodes.Data.FirstOrDefault(x => x.ActivityCode == CurrentActivity?.ActivityCode)?.ActivityDesc;
                    }
                }

                CurrentActivityStartTime = CurrentActivity?.StartDate;
                CurrentActivityEndTime = CurrentActivity?.EndDate;
                // The lowercased code becomes the icon file name, so a code Rest gives IconPath +
                // ".rest.svg"; a null title gives IconPath + "..svg".
                CurrentActivityImageSource = ImageConstants.IconPath + "." + CurrentActivityTitle?.ToLower() + ".svg";
            }
            else
                IsActivityInProgress = false;

            IsBusy = false;
        }

        /// <summary>
        /// Start Driver Activity
        /// </summary>
        /// <returns>Task Complete</returns>
        private async Task StartActivity(ActivityDataModel activityDataModel)
        {
            IsBusy = true;

            // A running activity has to be ended before another can start.
            if (IsActivityInProgress)
            {
                // Choosing the activity that is already running is refused with an alert, and no
                // server call is made.
                if (GenericHelper.AreEqual(CurrentActivity.ActivityCode,activityDataModel.ActivityCode))
                {
                    var mgs = string.Format(TransportResource.Rx("Activity_Already_InProgress"), CurrentActivity.ActivityCode);
                    App.displayService.ShowAlert(TransportResource.Rx("Alert"), mgs, TransportResource.Rx("Ok"));
                    IsBusy = false;
                    return;
                }

                // Ends the running activity by its Id, with the same location, trip, load and stop
                // values used for a start.
                var isActivityEnded = await EndActivityAPI(CurrentActivity.ActivityCode, Latitude, Longitude, string.Empty, tripId, loadId, Config.OnDutyStop?.StopID, city, state, countryName, CurrentActivity.Id);
                // If the end call fails, IsActivityInProgress stays true, so the start block below
                // is skipped and the running activity is left as it was.
                if (isActivityEnded != null)
                {
                    IsActivityInProgress = false;
                }
                else
                {
                    App.displayService.ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                    IsBusy = false;
                }
                // Runs whether the end call succeeded or failed, so there is always a 100 ms pause
                // before the start check.
                await Task.Delay(TimeSpan.FromMilliseconds(100));
            }

            if (!IsActivityInProgress)
            {
                // The local time converted to UTC and written with the sortable "s" pattern, which
                // has the same shape as DateTimeApiFormat (for example ...T14:09:07) and adds no Z
                // or offset.
                var utcTimeToString = DateTime.Now.ToUniversalTime().ToString("s");
                var response = await _driverActivityDataAccess.PostStartDriverActivity(activityDataModel.ActivityCode, Latitude, Longitude, utcTimeToString, string.Empty, tripId, loadId, Config.OnDutyStop?.StopID, city, state, countryName);
                if (response != null)
                {
                    // Refreshes the running activity from the server instead of setting it
                    // locally, so the title, times and icon reflect the server's record.
                    GetCurrentDriverActivity.Execute(null);
                }
                else
                {
                    App.displayService.ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                    IsBusy = false;
                }
            }

            // Reached on every path except the early return for an activity that is already
            // running, which clears IsBusy itself.
            IsBusy = false;
        }

        /// <summary>
        /// End Driver Activity
        /// </summary>
        /// <returns>Task Complete</returns>
        private async Task EndActivity()
        {
            IsBusy = true;
            // Reads CurrentActivity without a null check, so the end command must only be used
            // while an activity is running.
            var response = await EndActivityAPI(CurrentActivity.ActivityCode, Latitude, Longitude, string.Empty, tripId, loadId, Config.OnDutyStop?.StopID, city, state, countryName, CurrentActivity.Id);
            if (response != null)
            {
                // On success the state is reloaded from the server, which sets
                // IsActivityInProgress to false when no activity comes back.
                GetCurrentDriverActivity.Execute(null);
            }
            else
            {
                App.displayService.ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
            }

            IsBusy = false;
        }
        #endregion
        #region Override Method
        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);

            // The running activity is requested before the code list.
            GetCurrentDriverActivity.Execute(null);
            GetAllActivities.Execute(null);
        }

        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            // Passes the parameter field kept from the earlier navigation, so returning to this
            // page refreshes it the same way a first visit does.
            NavigatedTo(this.parameter);
        }
        #endregion

    }
}
