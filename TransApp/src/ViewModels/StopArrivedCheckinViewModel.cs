/*
 * Shows the arrival screen for the on-duty stop and records the driver's check-in there. The
 * constructor builds the display texts from Config.OnDutyStop and Config.StopsList. When online,
 * check-in calls StopCheckin on the data access layer. When offline, the request is queued in
 * OfflineTransactionTable and the stop's TaskStatusTable row is marked with CheckIn set to
 * complete. On success the app moves to the dock-in page or the stop processing page, chosen by
 * the server parameter INCLUDE_LOADING_UNLOADING_DETAILS.
 */
using System;
using BrariNor.Xamarin.Core.DependencyInjection;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.UserProfile;
using TransApp.Utility;
using TransApp.Views.Pages;
using Xamarin.Forms;

namespace TransApp.ViewModels
{
    public class StopArrivedCheckinViewModel : BaseViewModel
    {
        protected readonly IOnDutyDataAccess _onDutyPageDataAccess;
        protected readonly ServerParameters _serverParams;

        /// <summary>
        /// Set once in the constructor from the server parameters; NavigateToNextPageOnSuccess uses
        /// it to choose the next page.
        /// </summary>
        private readonly bool _isDockInOutEnabled;
        private string _arrivedAt;
        private Stop _currentStop;
        private string _stopName;
        private string _stopLocation;
        private string _stopsCount;
        private TrackCommand _checkInClicked;

        public StopArrivedCheckinViewModel(IOnDutyDataAccess onDutyDataAccess)
        {
            _onDutyPageDataAccess = onDutyDataAccess;

            CurrentStop = Config.OnDutyStop;
            // With no on-duty stop, every display text stays null, but the command is still
            // created.
            if (CurrentStop != null)
            {
                StopName = CurrentStop.StopName;
                var stopType = GenericHelper.GetTranslatedStopType(CurrentStop.StopType);
                // The Thai text leaves out the trailing "Stop" word that other cultures append.
                if (CultureInfo.CurrentCulture.Name == Config.ThaiCultureName)
                    ArrivedAt = TransportResource.Rx("You_Arrived_At") + " " + stopType;
                else
                    ArrivedAt = TransportResource.Rx("You_Arrived_At") + " " + stopType + " " + TransportResource.Rx("Stop");
                StopLocation = CurrentStop.StopLocation;

                if (Config.StopsList != null && Config.StopsList.Count > 0)
                {
                    // FindIndex is zero-based and returns -1 when the stop is absent; e.g. the
                    // third of 5 stops shows "3/5 Stops", and a missing stop shows "0/5".
                    var currentStopIndex = Config.StopsList.FindIndex(x => x.StopID.Equals(CurrentStop.StopID));
                    StopsCount = string.Format("{0}/{1} {2}", currentStopIndex + 1, Config.StopsList.Count, TransportResource.Rx("Stops"));
                }
            }

            CheckInClicked = new TrackCommand(this, OnCheckInClicked);
            // When no persona is loaded, _serverParams is null and _isDockInOutEnabled is computed
            // from a null value.
            _serverParams = App.UserPersonaData?.ServerParameters;
            _isDockInOutEnabled = GenericHelper.AreEqual(_serverParams?.INCLUDE_LOADING_UNLOADING_DETAILS, "TRUE");
        }

        public string ArrivedAt { get => _arrivedAt; set => SetProperty(ref _arrivedAt, value); }
        public Stop CurrentStop { get => _currentStop; set => SetProperty(ref _currentStop, value); }
        public string StopName { get => _stopName; set => SetProperty(ref _stopName, value); }
        public string StopLocation { get => _stopLocation; set => SetProperty(ref _stopLocation, value); }
        public string StopsCount { get => _stopsCount; set => SetProperty(ref _stopsCount, value); }
        public TrackCommand CheckInClicked { get => _checkInClicked; set => SetProperty(ref _checkInClicked, value); }

        private async Task OnCheckInClicked()
        {
            if (!App.IsConnected)
            {
                // These JSON key names, including "intiatedDate", are what gets replayed to
                // Config.StopCheckIn, so renaming them changes the queued request.
                var jobj = new JObject();
                jobj.Add("stopID", CurrentStop.StopID);
                jobj.Add("userID", App.UserPersonaData.EntityCode);
                jobj.Add("intiatedDate", Utils.SendStandardDateTime(DateTime.Now));
                var obj = new OfflineTransactionTable()
                {
                    ApiUrl = Config.StopCheckIn,
                    JsonDataObject = jobj.ToString(),
                    MethodType = APIMethodType.PostDataObjectAndGetHTTPResnponseAsync
                };

                var res = await App.DbService?.InsertAsync(obj);
                // InsertAsync reports the number of rows written; zero means nothing was queued,
                // so the failure alert is shown.
                if (res > 0)
                {
                    try
                    {
                        var stopId = CurrentStop.StopID;
                        // StopID must parse as an int. A parse failure or a missing row (null
                        // data) throws, and the catch below shows the generic error even though
                        // the request is already queued.
                        var data = await App.DbService?.GetAsync<TaskStatusTable>(int.Parse(stopId));
                        data.CheckIn = "complete";
                        await App.DbService?.UpdateAsync<TaskStatusTable>(data);
                        await NavigateToNextPageOnSuccess();
                    }
                    catch (Exception ex)
                    {
                        _logWriter?.LogException(ex);
                        ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                    }
                }
                else
                {
                    ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                }
            }
            else
            {
                IsBusy = true;
                var response = await _onDutyPageDataAccess.StopCheckin(CurrentStop.StopID, App.UserPersonaData.EntityCode);
                IsBusy = false;

                // A null response counts as a failure, as does a non-success status, and both go
                // to ShowProperAlertAndPerformAction.
                if (response != null && response.IsSuccessStatusCode)
                {
                    await NavigateToNextPageOnSuccess();
                }
                else
                {
                    await ShowProperAlertAndPerformAction(response);
                }

                // The offline copy of the on-duty data is refreshed after both success and
                // failure.
                await GetOnDutyDataForOffline(true);
                GetOndutyAssignmentDetails();
                IsBusy = false;
            }
        }

        private async Task NavigateToNextPageOnSuccess()
        {
            // The next page receives the current stop under the "Stop" key.
            var navParams = new Dictionary<string, object>
            {
                {"Stop", CurrentStop }
            };
            Page pageToNavigate;
            if (_isDockInOutEnabled)
            {
                //Navigate to Load/Unload page
                pageToNavigate = IocHelper.Resolve<StopDockInPage>();
            }
            else
            {
                //Navigate to Stop Processing page
                pageToNavigate = IocHelper.Resolve<ProcessingStopPage>();
            }
            await App.navigationService.PushAsync(pageToNavigate, navParams);
        }
    }
}
