/*
 * Posts a free-text event for an entity, with its id, type and text as JSON, to the
 * CreateGeneralEvent endpoint. It hands back the raw HttpResponseMessage so the caller can inspect
 * status and body.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Model;

namespace TransApp.DataManager
{
    public class GeneralEventDataAccess : IGeneralEventDataAccess
    {
        private readonly IAnalyticsFactory _logWriter;

        public GeneralEventDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        public async Task<HttpResponseMessage> CreateGeneralEvent(string entityID, string entityType, string eventText)
        {
            try
            {
                // The JSON body is built only once connectivity is confirmed; offline, the alert
                // is shown and null is returned.
                if (App.IsConnected)
                {
                    var dataObject = new JObject {
                    { "entityID", entityID},
                    { "entityType", entityType},
                    { "eventText", eventText}
                };

                    return await App.APIManager.PostDataObjectAndGetHTTPResnponseAsync<JObject>(dataObject, Config.CreateGeneralEvent);
                }
                else
                {
                    App.DisplayNotConnectedAlert();
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged rather than rethrown, so null is also the result of a
                // failed request.
                _logWriter.LogException(ex);
            }
            return null;
        }
    }
}
