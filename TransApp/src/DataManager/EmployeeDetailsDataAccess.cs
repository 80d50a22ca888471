/*
 * Wraps the employee load and trip endpoints of the shared App.APIManager, and every call is gated
 * on App.IsConnected. The four detail getters fetch a CarrierDetailModel from a Config base URL
 * with the load or trip id appended. UpdateTractorNumber posts a small JSON body and returns the
 * server's bool. Every method catches exceptions and records them through the injected analytics
 * writer, so callers never see a throw. They get null (or false) both when the device is offline,
 * after the not-connected alert is shown, and when the request fails.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Model;
using Microsoft.Extensions.DependencyInjection;

namespace TransApp.DataManager
{
    public class EmployeeDetailsDataAccess : IEmployeeDetailsDataAccess
    {
        /// <summary>
        /// Analytics sink used only by the catch blocks, held for the object's lifetime.
        /// </summary>
        private readonly IAnalyticsFactory _logWriter;

        public EmployeeDetailsDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        /// <summary>
        /// The id is concatenated directly onto the base URL with no separator or encoding. With an
        /// id of 42, the request goes to GetEmployeeLoadExecutionData followed immediately by 42.
        /// </summary>
        public async Task<CarrierDetailModel> GetExecutionLoadDetailsList(string loadId)
        {
            try
            {
                if (App.IsConnected)
                {
                    return await App.APIManager.GetDataObjectFromAPI<CarrierDetailModel>(Config.GetEmployeeLoadExecutionData + loadId);
                }
                else
                {
                    App.DisplayNotConnectedAlert();
                }
            }
            catch (Exception e)
            {
                _logWriter.LogException(e);
            }
            // Reached after the offline alert or a logged exception, so callers must null-check
            // and cannot tell the two cases apart.
            return null;
        }

        public async Task<CarrierDetailModel> GetExecutionTripDetailsList(string tripId)
        {
            try
            {
                if (App.IsConnected)
                {
                    return await App.APIManager.GetDataObjectFromAPI<CarrierDetailModel>(Config.GetEmployeeTripExecutionData + tripId);
                }
                else
                {
                    App.DisplayNotConnectedAlert();
                }
            }
            catch (Exception e)
            {
                _logWriter.LogException(e);

            }
            return null;
        }

        /// <summary>
        /// Same shape as the execution getters but reads the planned-data endpoint; only the Config
        /// base differs between the four getters.
        /// </summary>
        public async Task<CarrierDetailModel> GetPlannedLoadDetailsList(string loadId)
        {
            try
            {
                if (App.IsConnected)
                {
                    return await App.APIManager.GetDataObjectFromAPI<CarrierDetailModel>(Config.GetEmployeeLoadPlannedData + loadId);
                }
                else
                {
                    App.DisplayNotConnectedAlert();
                }
            }
            catch (Exception e)
            {
                _logWriter.LogException(e);
            }
            return null;
        }

        public async Task<CarrierDetailModel> GetPlannedTripDetailsList(string tripId)
        {
            try
            {
                if (App.IsConnected)
                {
                    return await App.APIManager.GetDataObjectFromAPI<CarrierDetailModel>(Config.GetEmployeeTripPlannedData + tripId);
                }
                else
                {
                    App.DisplayNotConnectedAlert();
                }
            }
            catch (Exception e)
            {
                _logWriter.LogException(e);
            }
            return null;
        }

        public async Task<bool> UpdateTractorNumber(string entityId, string entityType, string tractorNumber)
        {
            try
            {
                // The body is built before the connectivity check, so it is created even when
                // nothing is sent. The keys are the JSON field names the endpoint receives.
                var dataObject = new JObject {
                    { "entityID", entityId},
                    { "entityType", entityType},
                    { "tractorNumber", tractorNumber},
                };

                if (App.IsConnected)
                {
                    return await App.APIManager.PostDataObjectAsync<JObject, bool>(dataObject, Config.UpdateTractorNumber);
                }
                else
                {
                    App.DisplayNotConnectedAlert();
                }
            }
            catch (System.Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return false;
        }
    }
}
