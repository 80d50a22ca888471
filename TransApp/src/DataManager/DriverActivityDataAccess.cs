/*
 * Reads and changes a driver's activity log, switching between the server API and an in-memory
 * mirror held in App.ActivityLogLocalDataModel. While connected, reads go through GetDataResponse
 * and writes post a JSON body built in ExecuteActionFromAPI. While offline, each write is queued
 * as an OfflineTransactionTable row and also applied to the mirror, so the offline read paths
 * return what the driver just did. The mirror rows carry an Id; start and create assign a random
 * one, and update, end and delete use the Id the caller passes to find the row. Offline writes
 * report a "success" message, so callers cannot tell a queued write from a posted one.
 */
using BrariNor.Xamarin.Core.Analytics;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using TransApp.DataManager.Interfaces;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Utility;
using TransApp.Base.Enums;

namespace TransApp.DataManager
{
    public class DriverActivityDataAccess : IDriverActivityDataAccess
    {
        /// <summary>
        /// Receives exceptions from both the read helper and the write path; neither rethrows.
        /// </summary>
        private readonly IAnalyticsFactory _logWriter;

        public DriverActivityDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        /// <summary>
        /// Gets all driver activities.
        /// </summary>
        /// <returns>Returns driver activities.</returns>
        public async Task<DriverActivityModel> GetAllDriverActivities()
        {
            // Offline, this method builds nothing from the mirror and returns an empty model.
            if (App.IsConnected)
            {
                // A null Config value becomes an empty URL rather than a null argument.
                var response = await GetDataResponse<DriverActivityModel>(Config.GetDriverActivities ?? "");
                return response;
            }

            // Callers get an empty model when offline but default(T) when the online call throws,
            // so both must be handled.
            return new DriverActivityModel();
        }

        /// <summary>
        /// Gets all driver activity logs.
        /// </summary>
        /// <returns>Returns driver activity logs.</returns>
        public async Task<DriverActivityLogModel> GetAllDriverActivityLogs(string currentDate)
        {
            if (App.IsConnected)
            {
                // The date is added after an "=" appended to the configured URL, e.g. a date of
                // 2020-01-31 gives the URL followed by "=2020-01-31".
                var response = await GetDataResponse<DriverActivityLogModel>(Config.GetDriverActivityLogs + "=" + currentDate);
                return response;
            }
            else if (App.ActivityLogLocalDataModel != null && App.ActivityLogLocalDataModel.Count > 0)
            {
                // Rebuilds the API's log shape from every mirror entry, ended or not, in list
                // order.
                var activityDataModel = new List<ActivityLogDataModel>();

                foreach (var item in App.ActivityLogLocalDataModel)
                {
                    var dataModel = new ActivityLogDataModel
                    {
                        ActivityCode = item.ActivityCode,
                        CanEditEndDate = item.CanEditEndDate,
                        CanEditStartDate = item.CanEditStartDate,
                        EndDate = item.EndDate,
                        EndDriverActivityId = item.EndDriverActivityId,
                        StartDate = item.StartDate,
                        StartDriverActivityId = item.StartDriverActivityID,
                        Id = item.Id,
                    };

                    activityDataModel.Add(dataModel);
                }

                // With no connection and an empty or null mirror, control falls through to the
                // empty model below.
                return new DriverActivityLogModel { Data = new ObservableCollection<ActivityLogDataModel>(activityDataModel) };
            }

            return new DriverActivityLogModel();
        }

        /// <summary>
        /// Gets the current driver activity.
        /// </summary>
        /// <returns>Returns the current driver activity.</returns>
        public async Task<CurrentDriverActivityModel> GetCurrentDriverActivity()
        {
            if (App.IsConnected)
            {
                var response = await GetDataResponse<CurrentDriverActivityModel>(Config.GetCurrentDriverActivity ?? "");
                return response;
            }
            else if (App.ActivityLogLocalDataModel != null && App.ActivityLogLocalDataModel.Count > 0)
            {
                // The first entry not yet ended is taken as the current activity; start entries
                // are created with IsEnded unset, while create, update and end mark entries as
                // ended.
                var response = App.ActivityLogLocalDataModel.FirstOrDefault(x => x.IsEnded == false);
                // If that first unended entry has no ActivityCode, no current activity is
                // reported, even if later unended entries exist.
                if (response != null && response.ActivityCode != null)
                {
                    return new CurrentDriverActivityModel
                    {
                        Data = new ActivityLogDataModel
                        {
                            Id = response.Id,
                            ActivityCode = response.ActivityCode,
                            CanEditEndDate = response.CanEditEndDate,
                            CanEditStartDate = response.CanEditStartDate,
                            EndDate = response.EndDate,
                            EndDriverActivityId = response.EndDriverActivityId,
                            StartDate = response.StartDate ?? response.ReportedDate,
                            StartDriverActivityId = response.StartDriverActivityID,
                        }
                    };
                }
            }

            return new CurrentDriverActivityModel();
        }

        /// <summary>
        /// Gets the data response.
        /// </summary>
        /// <param name="Url">The URL.</param>
        /// <typeparam name="T"></typeparam>
        /// <returns>The data response.</returns>
        async Task<T> GetDataResponse<T>(string Url) where T : new()
        {
            // Shared by the three read methods, so any exception from the API call is logged here
            // and never reaches them.
            try
            {
                var response = await App.APIManager.GetDataObjectFromAPI<T>(Url);
                return response;
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex, null);
            }
            // For a reference-type model this is null.
            return default(T);
        }

        #region API Calls
        /// <summary>
        /// Posts the start driver activity.
        /// </summary>
        /// <returns>The start driver activity.</returns>
        /// <param name="ActivityCode">Activity code.</param>
        /// <param name="latitude">Latitude.</param>
        /// <param name="longitude">Longitude.</param>
        /// <param name="reportedDate">Reported date.</param>
        /// <param name="odometer">Odometer.</param>
        /// <param name="TripId">Trip identifier.</param>
        /// <param name="LoadId">Load identifier.</param>
        /// <param name="StopId">Stop identifier.</param>
        public async Task<ApiResponse> PostStartDriverActivity(string ActivityCode, string latitude, string longitude,
            string reportedDate, string odometer, string TripId, string LoadId, string StopId, string City, string State, string CountryCode)
        {
            // Start sends only the activity code, position, odometer, trip references and reported
            // date; both activity ids and both dates are sent as null.
            return await ExecuteActionFromAPI(null, null, ActivityCode, null, null, latitude, longitude, odometer, TripId, LoadId, StopId, City, State, CountryCode, reportedDate, Config.PostStartDriverActivity);
        }

        /// <summary>
        /// Posts the end driver activity.
        /// </summary>
        /// <returns>The end driver activity.</returns>
        /// <param name="latitude">Latitude.</param>
        /// <param name="longitude">Longitude.</param>
        /// <param name="reportedDate">Reported date.</param>
        /// <param name="odometer">Odometer.</param>
        /// <param name="TripId">Trip identifier.</param>
        /// <param name="LoadId">Load identifier.</param>
        /// <param name="StopId">Stop identifier.</param>
        public async Task<ApiResponse> PostEndDriverActivity(string ActivityCode, string latitude, string longitude,
            string reportedDate, string odometer, string TripId, string LoadId, string StopId, string City, string State, string CountryCode, int Id = 0)
        {
            // Id selects the local mirror entry to end when offline; if none matches, only the
            // queued row is kept.
            return await ExecuteActionFromAPI(null, null, ActivityCode, null, null, latitude, longitude, odometer, TripId, LoadId, StopId, City, State, CountryCode, reportedDate, Config.PostEndDriverActivity, Id);
        }

        /// <summary>
        /// Posts the create driver activity.
        /// </summary>
        /// <returns>The create driver activity.</returns>
        /// <param name="StartDriverActivityID">Start driver activity identifier.</param>
        /// <param name="EndDriverActivityID">End driver activity identifier.</param>
        /// <param name="ActivityCode">Activity code.</param>
        /// <param name="StartDate">Start date.</param>
        /// <param name="EndDate">End date.</param>
        /// <param name="Odometer">Odometer.</param>
        public async Task<ApiResponse> PostCreateDriverActivity(string StartDriverActivityID, string EndDriverActivityID,
            string ActivityCode, string StartDate, string EndDate, string Latitude, string Longitude, string Odometer, string TripId, string LoadId, string StopId, string City, string State, string CountryCode)
        {
            // Create and update send explicit start and end dates and no reported date.
            return await ExecuteActionFromAPI(StartDriverActivityID, EndDriverActivityID, ActivityCode, StartDate, EndDate, Latitude, Longitude, Odometer, TripId, LoadId, StopId, City, State, CountryCode, null, Config.PostCreateDriverActivity);
        }

        /// <summary>
        /// Posts the update driver activity.
        /// </summary>
        /// <returns>The update driver activity.</returns>
        /// <param name="StartDriverActivityID">Start driver activity identifier.</param>
        /// <param name="EndDriverActivityID">End driver activity identifier.</param>
        /// <param name="ActivityCode">Activity code.</param>
        /// <param name="StartDate">Start date.</param>
        /// <param name="EndDate">End date.</param>
        /// <param name="Odometer">Odometer.</param>
        public async Task<ApiResponse> PostUpdateDriverActivity(string StartDriverActivityID, string EndDriverActivityID,
            string ActivityCode, string StartDate, string EndDate, string Latitude, string Longitude, string Odometer, string TripId, string LoadId, string StopId, string City, string State, string CountryCode, int Id = 0)
        {
            return await ExecuteActionFromAPI(StartDriverActivityID, EndDriverActivityID, ActivityCode, StartDate, EndDate, Latitude, Longitude, Odometer, TripId, LoadId, StopId, City, State, CountryCode, null, Config.PostUpdateDriverActivity, Id);
        }

        /// <summary>
        /// Posts the delete driver activity.
        /// </summary>
        /// <returns>The delete driver activity.</returns>
        /// <param name="StartDriverActivityID">Start driver activity identifier.</param>
        /// <param name="EndDriverActivityID">End driver activity identifier.</param>
        /// <param name="ActivityCode">Activity code.</param>
        /// <param name="StartDate">Start date.</param>
        /// <param name="EndDate">End date.</param>
        /// <param name="Odometer">Odometer.</param>
        public async Task<ApiResponse> PostDeleteDriverActivity(string StartDriverActivityID, string EndDriverActivityID,
            string ActivityCode, string StartDate, string EndDate, string Latitude, string Longitude, string Odometer, int Id = 0)
        {
            // Delete sends no trip, load, stop or location-name fields and no reported date;
            // offline it removes the mirror entry by Id and start activity id.
            return await ExecuteActionFromAPI(StartDriverActivityID, EndDriverActivityID, ActivityCode, StartDate, EndDate, Latitude, Longitude, Odometer, null, null, null, null, null, null, null, Config.PostDeleteDriverActivity, Id);
        }

        /// <summary>
        /// Executes the action from API.
        /// </summary>
        async Task<ApiResponse> ExecuteActionFromAPI(string StartDriverActivityID, string EndDriverActivityID,
            string ActivityCode, string StartDate, string EndDate, string Latitude, string Longitude, string Odometer, string TripId, string LoadId, string StopId, string City, string State, string CountryCode, string ReportedDate,
            string Url, int Id = 0)
        {
            try
            {
                // Every action posts the same key set, with unused fields carried as null values.
                var activityData = new JObject
                {
                    { "startDriverActivityID", StartDriverActivityID},
                    { "endDriverActivityID", EndDriverActivityID},
                    { "activityCode", ActivityCode},
                    { "startDate", StartDate},
                    { "endDate", EndDate},
                    { "latitude", Latitude},
                    { "longitude", Longitude},
                    { "odometer", Odometer},
                    { "systemTripID", TripId},
                    { "systemLoadID", LoadId},
                    { "systemStopID", StopId},
                    { "city", City},
                    { "state", State},
                    { "countryCode", CountryCode},
                    { "reportedDate", ReportedDate }
                };

                // Connectivity is checked only after the body is built, because the offline branch
                // stores the same body as text.
                if (App.IsConnected)
                {

                    var response = await App.APIManager.PostDataObjectAsync<JObject, ApiResponse>(activityData, Url);
                    return response;
                }
                else
                {
                    var logLocalList = App.ActivityLogLocalDataModel;
                    // The queued row keeps the target URL, the serialized body and the call kind,
                    // so the same post can be replayed later.
                    OfflineTransactionTable table = new OfflineTransactionTable()
                    {
                        ApiUrl = Url,
                        JsonDataObject = activityData.ToString(),
                        MethodType = APIMethodType.PostDataObjectAsync
                    };
                    await App.DbService?.InsertAsync(table);

                    // The Url is compared with the Config values to tell which action is running,
                    // so each Config endpoint must be distinct for the mirror to update correctly.
                    if (Url != Config.PostDeleteDriverActivity)
                    {
                        var item = new ActivityLogLocalDataModel
                        {
                            ActivityCode = ActivityCode,
                            LoadId = LoadId,
                            StartDriverActivityID = StartDriverActivityID,
                            StopId = StopId,
                            TripId = TripId,
                            CanEditEndDate = false,
                            CanEditStartDate = false,
                            EndDate = EndDate,
                            EndDriverActivityId = EndDriverActivityID,
                            StartDate = StartDate,
                            ReportedDate = ReportedDate
                        };

                        // Start and create both add a new entry; they differ only in the start
                        // date and the ended flag set below.
                        if (Url == Config.PostStartDriverActivity || Url == Config.PostCreateDriverActivity)
                        {
                            if (Url == Config.PostStartDriverActivity)
                            {
                                // An offline start uses the reported time as its start, which
                                // GetCurrentDriverActivity then shows.
                                item.StartDate = ReportedDate;
                            }
                            else if (Url == Config.PostCreateDriverActivity)
                            {
                                // A created activity already has both dates, so it is added as
                                // ended and is never picked as the current activity.
                                item.IsEnded = true;
                            }

                            // The random Id from these bounds is what later update, end and delete
                            // calls must pass back to find this entry.
                            item.Id = Utils.GetRandomNumber(100, 999999);
                            // A null mirror is replaced by a new list, which is stored back into
                            // App below.
                            if (logLocalList == null)
                            {
                                logLocalList = new System.Collections.Generic.List<ActivityLogLocalDataModel>();
                            }
                            logLocalList.Add(item);
                        }
                        else if (Url == Config.PostUpdateDriverActivity)
                        {
                            // Update replaces the entry with this Id by a new ended one, creating
                            // the list if needed.
                            item.Id = Id;
                            if (logLocalList == null)
                            {
                                logLocalList = new System.Collections.Generic.List<ActivityLogLocalDataModel>();
                            }
                            item.IsEnded = true;
                            logLocalList.Remove(logLocalList.FirstOrDefault(x => x.Id == Id));
                            logLocalList.Add(item);
                        }
                        else if (Url == Config.PostEndDriverActivity)
                        {
                            // If no entry has this Id, the mirror is left unchanged and only the
                            // queued row records the end.
                            var srcItem = logLocalList?.FirstOrDefault(x => x.Id == Id);
                            if (srcItem != null)
                            {
                                logLocalList.Remove(srcItem);
                                // The entry is removed and added again, so an ended entry moves to
                                // the end of the list and the order GetAllDriverActivityLogs
                                // reports changes.
                                srcItem.Id = Id;
                                srcItem.EndDate = ReportedDate;
                                srcItem.IsEnded = true;
                                logLocalList.Add(srcItem);
                            }
                        }
                    }
                    else
                    {
                        // Both Id and StartDriverActivityID must match; when nothing matches,
                        // Remove gets null and the list is unchanged.
                        if (logLocalList != null && logLocalList.Count > 0)
                        {
                            logLocalList.Remove(logLocalList.FirstOrDefault(x => x.Id == Id && x.StartDriverActivityID == StartDriverActivityID));
                        }
                    }
                    // Writing the list back is needed when a new list was created above; otherwise
                    // it is the same list that was changed in place.
                    App.ActivityLogLocalDataModel = logLocalList;
                    // Queued offline work reports the same kind of success as a posted call, so
                    // callers cannot tell the two apart from this response.
                    return new ApiResponse { Message = "success" };
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex, null);
            }
            // Null means an exception was logged, either while posting or while queuing or
            // updating the mirror offline.
            return null;
        }
        #endregion
    }
}
