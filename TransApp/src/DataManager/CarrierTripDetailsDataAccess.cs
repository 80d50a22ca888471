/*
 * Wraps the carrier load and trip detail lookups and the tractor number update around
 * App.APIManager. Every method checks App.IsConnected before calling the API and shows the
 * not-connected alert instead when it is false. Failures are logged rather than rethrown, so
 * callers see null or false both when offline and when the call throws. The four lookups share one
 * shape and differ only in which Config base URL the id is appended to.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TransApp.DataManager.Interfaces;
using TransApp.DataManager.InterfacesTripDetails;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Base.Enums;

namespace TransApp.DataManager
{
    public class CarrierTripDetailsDataAccess : ICarrierTripDetailsDataAccess
    {
        public async Task<CarrierDetailModel> GetTenderedLoadDetailsList(string loadId)
        {
            try
            {
                if (App.IsConnected)
                {
                    // The load id is appended directly to the configured URL, with no separator or
                    // encoding added here.
                    return await App.APIManager.GetDataObjectFromAPI<CarrierDetailModel>(Config.GetTenderedLoadData + loadId);
                }
                else
                {
                    App.DisplayNotConnectedAlert();
                }
            }
            catch (Exception ex)
            {
                GenericHelper.LogExceptionInAppCenter(ex);
            }
            // Reached when offline or after a logged exception, so callers must treat null as "no
            // details" in both cases.
            return null;
        }

        public async Task<CarrierDetailModel> GetTenderedTripDetailsList(string tripId)
        {
            try
            {
                if (App.IsConnected)
                {
                    return await App.APIManager.GetDataObjectFromAPI<CarrierDetailModel>(Config.GetTenderedTripData + tripId);
                }
                else
                {
                    App.DisplayNotConnectedAlert();
                }
            }
            catch (Exception ex)
            {
                GenericHelper.LogExceptionInAppCenter(ex);
            }
            return null;
        }

        public async Task<CarrierDetailModel> GetAcceptedLoadDetailsList(string loadId)
        {
            try
            {
                if (App.IsConnected)
                {
                    return await App.APIManager.GetDataObjectFromAPI<CarrierDetailModel>(Config.GetAcceptedLoadData + loadId);
                }
                else
                {
                    App.DisplayNotConnectedAlert();
                }
            }
            catch (Exception ex)
            {
                GenericHelper.LogExceptionInAppCenter(ex);
            }
            return null;
        }

        public async Task<CarrierDetailModel> GetAcceptedTripDetailsList(string tripId)
        {
            try
            {
                if (App.IsConnected)
                {
                    return await App.APIManager.GetDataObjectFromAPI<CarrierDetailModel>(Config.GetAcceptedTripData + tripId);
                }
                else
                {
                    App.DisplayNotConnectedAlert();
                }
            }
            catch (Exception ex)
            {
                GenericHelper.LogExceptionInAppCenter(ex);
            }
            return null;
        }

        public async Task<bool> UpdateTractorNumber(string entityId, string entityType, string tractorNumber)
        {
            try
            {
                // The body is built as a JObject so the JSON key names are fixed here, independent
                // of any model class.
                var postData = new Newtonsoft.Json.Linq.JObject
                {
                    { "entityID", entityId },
                    { "entityType", entityType },
                    { "tractorNumber", tractorNumber }
                };

                if (App.IsConnected)
                {
                    // The bool comes straight from the API response as deserialized by APIManager.
                    return await App.APIManager.PostDataObjectAsync<Newtonsoft.Json.Linq.JObject, bool>(postData, Config.UpdateTractorNumber);
                }
                else
                {
                    App.DisplayNotConnectedAlert();
                }
            }
            catch (Exception ex)
            {
                // Unlike the lookups above, this method logs through an ILogWriter resolved from
                // the IoC container, tagged with the method name.
                BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<ILogWriter>().WriteError(ex, true, "UpdateTractorNumber");
            }
            // False covers being offline, an exception, and an API answer of false alike.
            return false;
        }
    }
}
