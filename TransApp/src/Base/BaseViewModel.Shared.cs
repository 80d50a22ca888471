using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using BrariNor.Xamarin.Authentication.Liam;
using BrariNor.Xamarin.Core.DependencyInjection;
using Newtonsoft.Json;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.OnDuty;
using TransApp.Model.TripDetail;
using TransApp.Model.UserProfile;
using TransApp.Views.CarrierPersona;
using TransApp.Views.EmployeePersona;
using TransApp.Views.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TransApp.Base
{
    /// <summary>
    /// The members the view models share over the app's state: the signed-in persona, the
    /// on-duty snapshot kept for offline work, the driver's activity codes, the on-duty
    /// navigation and the alerts that follow the server's answers.
    /// </summary>
    public partial class BaseViewModel
    {
        protected IOnDutyDataAccess _onDutyDataAccess = IocHelper.Resolve<IOnDutyDataAccess>();
        protected INotificationDataAccess _notificationDataAccess = IocHelper.Resolve<INotificationDataAccess>();
        protected IUserProfileDataAccess _userProfileDataAcess = IocHelper.Resolve<IUserProfileDataAccess>();

        bool isDriverOnDuty;
        List<AttachmentDocumentModel> attachmentsList;

        /// <summary>
        /// The driver's activity codes, loaded once per sign-in and shared by every view model.
        /// </summary>
        public static DriverActivityModel DriverActivityCodes { get; set; }

        public UserPersonaModel UserPersonaData
        {
            get => App.UserPersonaData;
            set => App.UserPersonaData = value;
        }

        /// <summary>
        /// The driver drives the assignment as one of a team (set when the assignment was opened).
        /// </summary>
        public bool IsTeamDriverEnabled => App.IsTeamDriver;

        /// <summary>
        /// The driver is a relay driver of a team.
        /// </summary>
        public bool IsRelayDriverEnabled => App.IsRelayDriver;

        public bool IsDriverOnDuty
        {
            get => isDriverOnDuty;
            set => SetProperty(ref isDriverOnDuty, value);
        }

        public List<AttachmentDocumentModel> AttachmentsList
        {
            get => attachmentsList;
            set => SetProperty(ref attachmentsList, value);
        }

        /// <summary>
        /// The on-duty entity as last read from the server, kept in secure storage for offline use.
        /// </summary>
        public OnDutyEntityModel OnDutyEntityModelOffline
        {
            get => ReadStored<OnDutyEntityModel>(nameof(OnDutyEntityModelOffline));
            set => Store(nameof(OnDutyEntityModelOffline), value);
        }

        /// <summary>
        /// The on-duty assignment's loads, stops and shipments, kept in secure storage for offline use.
        /// </summary>
        public OndutyAssignmentDetailsForOfflineModel OndutyAssignmentOffline
        {
            get => ReadStored<OndutyAssignmentDetailsForOfflineModel>(nameof(OndutyAssignmentOffline));
            set => Store(nameof(OndutyAssignmentOffline), value);
        }

        /// <summary>
        /// The shipment POD exception codes last loaded, kept in secure storage for offline use.
        /// </summary>
        public List<ShipmentPodExceptionCodes> ShipmentExceptionCodes
        {
            get => ReadStored<List<ShipmentPodExceptionCodes>>(nameof(ShipmentExceptionCodes));
            set => Store(nameof(ShipmentExceptionCodes), value);
        }

        static T ReadStored<T>(string key)
        {
            var json = App.SharedPreferences?.GetSecureAsync(key).Result;
            return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }

        static void Store<T>(string key, T value)
        {
            if (value == null)
            {
                App.SharedPreferences?.RemoveKeyFromSecureStorage(key);
            }
            else
            {
                App.SharedPreferences?.SetSecureAsync(key, JsonConvert.SerializeObject(value)).Wait();
            }
        }

        public async Task<DriverActivityModel> GetDriverActivityCodes()
        {
            var codes = await IocHelper.Resolve<IDriverActivityDataAccess>().GetAllDriverActivities();
            if (codes?.Data != null)
            {
                DriverActivityCodes = codes;
            }
            return codes;
        }

        /// <summary>
        /// The driver's activities of the day that starts at the given UTC time ("s" format).
        /// </summary>
        public Task<DriverActivityLogModel> GetDriverActivityLogList(string date)
        {
            return IocHelper.Resolve<IDriverActivityDataAccess>().GetAllDriverActivityLogs(date);
        }

        /// <summary>
        /// Reads the on-duty record from the server and keeps it, with the shipment POD codes
        /// loaded so far and in the local on-duty tables, for offline use; offline it keeps what
        /// is stored.
        /// </summary>
        public async Task GetOnDutyDataForOffline(bool keepForOffline)
        {
            if (!App.IsConnected || _onDutyDataAccess == null)
            {
                return;
            }
            var record = await _onDutyDataAccess.GetOnDutyRecordForOffline();
            if (record?.OnDutyEntity != null)
            {
                App.OnDutyLoad = record.OnDutyEntity;
                if (keepForOffline)
                {
                    OnDutyEntityModelOffline = record.OnDutyEntity;
                    await KeepOnDutyTables(record.OnDutyEntity);
                }
            }
            if (keepForOffline && Config.ShipmentPodExceptionCodes?.Count > 0)
            {
                ShipmentExceptionCodes = Config.ShipmentPodExceptionCodes.ToList();
            }
        }

        /// <summary>
        /// Writes the local tables the on-duty pages read and update offline: the on-duty entity,
        /// its upcoming or current stop and a task-status row per stop of the assignment
        /// (Config.StopsList), the current stop's with the server's task status. One transaction,
        /// as the pages may ask for the snapshot twice at once.
        /// </summary>
        async Task KeepOnDutyTables(OnDutyEntityModel entity)
        {
            var stops = Config.StopsList ?? new List<Stop>();
            var upcoming = stops.FirstOrDefault(s => s.StopID == entity.UpcomingStop?.StopID);
            var current = stops.FirstOrDefault(s => s.StopID == entity.CurrentStop?.StopID);
            T Row<T>(Stop stop, StopStatus state) where T : GenericStopTaskStatusTable, new() => new T
            {
                EntityID = entity.EntityID,
                StopID = stop.StopID,
                StopSeq = stops.IndexOf(stop) + 1,
                StopStatus = stop.StopStatus,
                OnDutyState = state.ToString()
            };
            await (await App.DbService.GetDatabaseConnection()).RunInTransactionAsync(db =>
            {
                db.DeleteAll<OndutyEntityTable>();
                db.DeleteAll<UpcomingStopTable>();
                db.DeleteAll<CurrentStopTable>();
                db.DeleteAll<TaskStatusTable>();
                if (!entity.HasOnDutyLoad)
                {
                    return;
                }
                db.Insert(new OndutyEntityTable { EntityID = entity.EntityID, EntityType = entity.EntityType });
                if (entity.HasUpcomingStop && upcoming != null)
                {
                    db.Insert(Row<UpcomingStopTable>(upcoming, StopStatus.Upcoming));
                }
                if (entity.HasCurrentStop && current != null)
                {
                    db.Insert(Row<CurrentStopTable>(current, StopStatus.Current));
                }
                foreach (var stop in stops)
                {
                    var task = stop == current ? entity.CurrentStop.TaskStatus : null;
                    db.Insert(new TaskStatusTable
                    {
                        StopID = int.Parse(stop.StopID),
                        EntityID = entity.EntityID,
                        CheckIn = task?.CheckIn,
                        StartPickup = task?.StartPickup,
                        CompletePickup = task?.CompletePick,
                        StartDelivery = task?.StartDelivery,
                        CompleteDrop = task?.CompleteDrop,
                        ProofProcessing = task?.ProofProcessing,
                        PodStatus = task?.PodStatus,
                        Authentication = task?.Authentication,
                        CheckOut = task?.CheckOut
                    });
                }
            });
        }

        /// <summary>
        /// Starts loading the on-duty assignment's details (loads, stops, shipments) into
        /// App.OnDutyAssignmentDetails and secure storage; returns before they arrive.
        /// </summary>
        public void GetOndutyAssignmentDetails()
        {
            if (!App.IsConnected || _onDutyDataAccess == null)
            {
                return;
            }
            Task.Run(async () =>
            {
                try
                {
                    var details = await _onDutyDataAccess.GetOndutyAssignmentDetailsForOffline();
                    if (details != null)
                    {
                        App.OnDutyAssignmentDetails = OndutyAssignmentOffline = details;
                    }
                }
                catch (Exception ex)
                {
                    _logWriter.LogException(ex);
                }
            });
        }

        /// <summary>
        /// The load or trip of the on-duty assignment from the offline details.
        /// </summary>
        public Entity GetEntityDetails_Offline(LoadType loadType)
        {
            var loads = (App.OnDutyAssignmentDetails ?? OndutyAssignmentOffline)?.LoadDetails;
            return loadType == LoadType.Load
                ? loads?.FirstOrDefault(e => e.LoadID == Config.CurrentLoadOrTripId)
                : loads?.FirstOrDefault(e => e.TripID == Config.CurrentLoadOrTripId);
        }

        /// <summary>
        /// Opens the page of the on-duty assignment's current task (as after signing in).
        /// </summary>
        public async Task NavigateToCurrentStopOnDutyPage()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsBusy = true;
            var onDutyEntity = await _onDutyDataAccess.GetOnDutyEntityDetails(App.UserPersonaData?.EntityCode);
            IsBusy = false;
            await NavigateToOnDutyTask(onDutyEntity);
        }

        /// <summary>
        /// The same from the on-duty entity kept for offline use, its upcoming or current stop and
        /// the current stop's tasks as the local tables hold them after the work done offline.
        /// </summary>
        public async Task NavigateToCurrentStopOnDutyPage_Offline()
        {
            var entity = App.OnDutyLoad ?? OnDutyEntityModelOffline;
            var upcoming = (await App.DbService.GetAllAsync<UpcomingStopTable>()).FirstOrDefault();
            var current = (await App.DbService.GetAllAsync<CurrentStopTable>()).FirstOrDefault();
            var task = current == null ? null : await App.DbService.GetAsync<TaskStatusTable>(int.Parse(current.StopID));
            if (entity != null)
            {
                entity.HasUpcomingStop = upcoming != null;
                entity.UpcomingStop = upcoming == null ? null : new OnDutyEntityStop { StopID = upcoming.StopID };
                entity.HasCurrentStop = current != null;
                entity.CurrentStop = current == null ? null : new OnDutyEntityStop
                {
                    StopID = current.StopID,
                    TaskStatus = new Model.OnDuty.TaskStatus
                    {
                        CheckIn = task.CheckIn,
                        StartPickup = task.StartPickup,
                        CompletePick = task.CompletePickup,
                        StartDelivery = task.StartDelivery,
                        CompleteDrop = task.CompleteDrop,
                        ProofProcessing = task.ProofProcessing,
                        PodStatus = task.PodStatus,
                        Authentication = task.Authentication,
                        CheckOut = task.CheckOut
                    }
                };
            }
            await NavigateToOnDutyTask(entity);
        }

        async Task NavigateToOnDutyTask(OnDutyEntityModel onDutyEntity)
        {
            if (onDutyEntity?.HasOnDutyLoad != true)
            {
                ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                return;
            }
            App.IsDriverOnDuty = true;
            App.OnDutyLoad = onDutyEntity;
            var parameters = new Dictionary<string, object> { { "OnDutyEntityModel", onDutyEntity } };
            await App.navigationService.PushAsync(IocHelper.Resolve<OnDutyNavigatorHelperPage>(), parameters);
        }

        /// <summary>
        /// Offline, after the stop was completed: the first stop of the assignment that is neither
        /// completed (offline, or done as the kept details show) nor this one becomes the upcoming
        /// stop and the map opens; with none left, the end assignment page opens.
        /// </summary>
        public async Task ProcessAndNavigateToNextPage_Offline(string completedStopId)
        {
            var completed = (await App.DbService.GetAllAsync<CompletedStopTable>()).Select(s => s.StopID).ToList();
            completed.Add(completedStopId);
            var stops = (App.OnDutyAssignmentDetails ?? OndutyAssignmentOffline)?.StopDetails;
            var next = stops?.FirstOrDefault(s => !completed.Contains(s.StopID) && s.DisplayStatus != "Completed" && s.DisplayStatus != "Pending");
            await App.DbService.DeleteAllAsync<CurrentStopTable>();
            await App.DbService.DeleteAllAsync<UpcomingStopTable>();
            if (next == null)
            {
                await App.navigationService.PushAsync(IocHelper.Resolve<EndAssignmentPage>());
                return;
            }
            await App.DbService.InsertAsync(new UpcomingStopTable
            {
                EntityID = Config.OnDutyLoadOrTripId,
                StopID = next.StopID,
                StopSeq = stops.IndexOf(next) + 1,
                StopStatus = next.StopStatus,
                OnDutyState = StopStatus.Upcoming.ToString()
            });
            Config.OnDutyStop = next;
            await App.navigationService.PushAsync(IocHelper.Resolve<OnDutyMapPage>());
        }

        /// <summary>
        /// Offline: queues the POD status for the server and marks the stop's POD done; answers
        /// as the server would on success.
        /// </summary>
        public async Task<HttpResponseMessage> UpdateShipmentPODStatus_Offline(UpdatePodStatusModel model)
        {
            var queued = new OfflineTransactionTable
            {
                ApiUrl = Config.UpdatePodStatus,
                JsonDataObject = JsonConvert.SerializeObject(model),
                MethodType = APIMethodType.PostDataObjectAndGetHTTPResnponseAsync
            };
            if (await App.DbService.InsertAsync(queued) <= 0)
            {
                return null;
            }
            if (int.TryParse(model?.StopID, out int stopId))
            {
                var taskStatus = await App.DbService.GetAsync<TaskStatusTable>(stopId);
                if (taskStatus != null)
                {
                    taskStatus.PodStatus = "complete";
                    await App.DbService.UpdateAsync(taskStatus);
                }
            }
            return new HttpResponseMessage(HttpStatusCode.OK);
        }

        /// <summary>
        /// The alert that fits a failed on-duty call: the task was done already (the app then
        /// catches up), the assignment was deleted, or a plain failure.
        /// </summary>
        public async Task ShowProperAlertAndPerformAction(HttpResponseMessage response)
        {
            IsBusy = false;
            ApiResponse answer = null;
            if (response?.Content != null)
            {
                try
                {
                    answer = JsonConvert.DeserializeObject<ApiResponse>(await response.Content.ReadAsStringAsync());
                }
                catch (JsonException)
                {
                }
            }
            var detail = answer?.Details?.FirstOrDefault();
            if (detail.AreEqual(Config.TaskAlreadyCompleted))
            {
                await ShowAlertTaskAlreadyCompletedAndPerformAction();
            }
            else if (detail?.IndexOf(Config.AssignmentDeleted, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                await ShowAssignmentDeletedAlert();
            }
            else
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
            }
        }

        public async Task ShowAlertTaskAlreadyCompletedAndPerformAction()
        {
            IsBusy = false;
            ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Task_Already_Completed"), TransportResource.Rx("Ok"));
            await PerformAssignmentConflictAction();
        }

        /// <summary>
        /// The server is ahead of the app (another device or user did the task): reads the on-duty
        /// state again and opens the page of the task due now.
        /// </summary>
        public async Task PerformAssignmentConflictAction()
        {
            IsBusy = false;
            await GetOnDutyDataForOffline(true);
            GetOndutyAssignmentDetails();
            await NavigateToCurrentStopOnDutyPage();
        }

        /// <summary>
        /// The on-duty assignment no longer exists: says so, forgets it and goes to the home page.
        /// </summary>
        public async Task ShowAssignmentDeletedAlert()
        {
            IsBusy = false;
            ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Assignment_Deleted"), TransportResource.Rx("Ok"));
            App.IsDriverOnDuty = IsDriverOnDuty = false;
            App.OnDutyLoad = null;
            App.OnDutyAssignmentDetails = null;
            Config.OnDutyStop = null;
            Config.OnDutyLoadOrTripId = null;
            OnDutyEntityModelOffline = null;
            OndutyAssignmentOffline = null;
            await NavigationHelper.RemoveAllPages_And_NavigateToLandingPage();
        }

        /// <summary>
        /// Signs out of the single sign-on provider, clears the user's data and shows the sign-in page.
        /// </summary>
        public async Task OnOAuthSignOut()
        {
            try
            {
                if (App.IsLiamSSOEnabled)
                {
                    await IocHelper.Resolve<ILiamAuthenticator>().Logout();
                }
                else
                {
                    App.platformServices?.SignOutUser();
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            await NavigationHelper.RemoveAllPages_And_NavigateToLoginPage();
            await GenericHelper.ClearAllAppData_And_LogOutTheUser();
        }

        public async Task OnOAuthException(Exception exception)
        {
            _logWriter.LogException(exception);
            ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
            await OnOAuthSignOut();
        }

        /// <summary>
        /// Shows the app's version and build.
        /// </summary>
        public void OnAppVersionTapped()
        {
            ShowToast(TransportResource.Rx("Version") + " " + AppInfo.VersionString + " (" + AppInfo.BuildString + ")");
        }

        /// <summary>
        /// Opens the details page of a notification's load or trip, as the signed-in persona sees
        /// it; a push names the load or the trip (the other one empty), a notification its entity.
        /// </summary>
        public async Task NotificationNavigateToPage(string loadId, string tripId, string entityId = null, string entityType = null)
        {
            entityId = entityId ?? (string.IsNullOrEmpty(loadId) ? tripId : loadId);
            entityType = entityType ?? (string.IsNullOrEmpty(loadId) ? "Trip" : "Load");
            if (string.IsNullOrEmpty(entityId) || !App.IsConnected)
            {
                return;
            }
            var status = await _notificationDataAccess.GetNotificationEntityStatus(entityType, entityId);
            if (status == null)
            {
                ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Load_Trip_Not_Available"), TransportResource.Rx("Ok"));
                return;
            }
            var isLoad = entityType.AreEqual("Load");
            Config.CurrentLoadType = isLoad ? "Load" : "Trip";
            Config.CurrentLoadOrTripId = entityId;
            var operationalStatus = status.OperationalStatus;
            var detailType = operationalStatus.AreEqual("Tendered") ? "Tendered" : operationalStatus.AreEqual("Completed") ? "Completed" : "Accepted";
            if (Config.UserType == UserType.Driver)
            {
                var assignmentStatus = status.DriverAssignmentStatus.AreEqual("Offered") ? "Offered" : operationalStatus.AreEqual("Completed") ? "Completed" : "Accepted";
                Config.LoadOrTripDetailPageTitle = TransportResource.Rx("TripDetail_" + assignmentStatus + Config.CurrentLoadType + "_PageTitle");
                await App.navigationService.PushAsync(IocHelper.Resolve<TripDetailPage>());
                return;
            }
            Config.CarrierTripDetailType = detailType;
            if (Config.UserType == UserType.Carrier && isLoad)
            {
                await App.navigationService.PushAsync(IocHelper.Resolve<CarrierLoadDetailsPage>(), new Dictionary<string, object>
                {
                    { Constants.ENTITYID, entityId }, { Constants.DETAILTYPE, detailType }, { "Operational_Status", operationalStatus }
                });
                return;
            }
            var parameters = new Dictionary<string, object>
            {
                { Constants.LOADORTRIPID, entityId }, { Constants.ACCEPTEDTENDEREDTRIP, detailType }, { Constants.OPERATIONALSTATUS, operationalStatus }
            };
            if (Config.UserType == UserType.Carrier)
            {
                await App.navigationService.PushAsync(IocHelper.Resolve<CarrierTripDetailsPage>(), parameters);
            }
            else if (isLoad)
            {
                await App.navigationService.PushAsync(IocHelper.Resolve<EmployeeLoadDetailsPage>(), parameters);
            }
            else
            {
                await App.navigationService.PushAsync(IocHelper.Resolve<EmployeeTripDetailsPage>(), parameters);
            }
        }

        /// <summary>
        /// After sign-in: sends the device's location while on duty when the customer turned it on
        /// and the user left it on in the settings.
        /// </summary>
        public async Task EnableOrDisableAutoGeoLocation()
        {
            var allowed = await IsAutoGeoLocationAllowed();
            CanSendGeoLocation = allowed;
            if (allowed && App.IsDriverOnDuty)
            {
                App.StartLocationServices();
            }
            else if (App.isFetchingLocation)
            {
                App.StopLocationServices();
            }
        }

        /// <summary>
        /// On the on-duty pages: starts sending the location if it is allowed and not running yet.
        /// </summary>
        public async void SetAutoGeoLocation()
        {
            if (!App.isFetchingLocation && App.IsDriverOnDuty && await IsAutoGeoLocationAllowed())
            {
                CanSendGeoLocation = true;
                App.StartLocationServices();
            }
        }

        async Task<bool> IsAutoGeoLocationAllowed()
        {
            if (App.UserPersonaData?.ServerParameters?.AUTO_TRANSMIT_GEO_DATA.AreEqual("TRUE") != true)
            {
                return false;
            }
            var setting = await App.SharedPreferences.GetSecureAsync(App.UserPersonaData.Name + "-CanSendGeoLocation");
            return setting == true.ToString();
        }

        /// <summary>
        /// The signed-in user's picture; null when the user has none.
        /// </summary>
        public async Task<ImageSource> GetUserProfilePic()
        {
            var request = new BaseRequestModel { userId = Config.LoggedInUserName, accessToken = App.AccessToken };
            var bytes = await _userProfileDataAcess.GetUserProfilePic(request);
            return bytes?.Length > 0 ? ImageSource.FromStream(() => new System.IO.MemoryStream(bytes)) : null;
        }

        /// <summary>
        /// The address of the place; null when none is known.
        /// </summary>
        public async Task<Placemark> GetPlacemarkAsync(Location location)
        {
            try
            {
                return (await Geocoding.GetPlacemarksAsync(location))?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Asks whether to send the place as the current location; true for yes.
        /// </summary>
        public Task<bool> GetUpdateLocationDialog(Placemark placemark)
        {
            var address = string.Join(", ", new[] { placemark?.Thoroughfare, placemark?.Locality, placemark?.AdminArea, placemark?.CountryName }
                .Where(part => !string.IsNullOrWhiteSpace(part)));
            return ShowYesOrNoAlert(TransportResource.Rx("Update_Location"), address, TransportResource.Rx("Yes"), TransportResource.Rx("No"));
        }
    }
}
