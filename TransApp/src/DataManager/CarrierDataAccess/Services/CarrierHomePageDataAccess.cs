/*
 * Reads and posts carrier tender data through the shared App.APIManager, with each public method
 * calling one endpoint taken from Config. Every public method first checks App.IsConnected. When
 * offline it shows App.DisplayNotConnectedAlert and returns null; when the call throws, it logs
 * the exception through the injected IAnalyticsFactory and also returns null. Callers therefore
 * get null for both cases and must check for it. GET calls go through the private GetDataResponse
 * helper, while accept and decline post the list and return the raw HTTP response.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using TransApp.DataManager.CarrierDataAccess.Interface;
using TransApp.Model.Carrier;
using TransApp.Model.TripDetail;

namespace TransApp.DataManager.CarrierDataAccess.Services
{
    public class CarrierHomePageDataAccess : ICarrierHomePageDataAccess
    {
        /// <summary>
        /// Receives every exception caught in this class; nothing is rethrown.
        /// </summary>
        private readonly IAnalyticsFactory _logWriter;

        public CarrierHomePageDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        public async Task<TenderModel> GetTenderedOffers(string CarrierCode)
        {
            try
            {
                if (App.IsConnected)
                {

                    // The carrier code is appended after a slash, so code "C1" gives the
                    // configured offered-tenders URL followed by "/C1"; a null code leaves only
                    // the trailing slash.
                    return await GetDataResponse<TenderModel>(Config.GetOfferedTenders + "/" + CarrierCode);
                }
                else
                    App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }
        public async Task<TenderModel> GetAcceptedOffers(string CarrierCode)
        {
            try
            {
                if (App.IsConnected)
                {

                    return await GetDataResponse<TenderModel>(Config.GetAcceptedTenders + "/" + CarrierCode);
                }
                else
                    App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }

        public async Task<HttpResponseMessage> AcceptTender(List<AcceptDeclineModel> tenderList)
        {
            try
            {
                if (App.IsConnected)
                {
                    // Returns the HttpResponseMessage unread, so the caller judges success from
                    // its status. Accept and decline differ only in the endpoint:
                    // Config.AcceptTender here and Config.RejectTender below.
                    return await App.APIManager.PostDataObjectAndGetHTTPResnponseAsync<List<AcceptDeclineModel>>(tenderList, Config.AcceptTender);
                }
                else
                    App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }
        public async Task<HttpResponseMessage> DeclineTender(List<AcceptDeclineModel> tenderList)
        {
            try
            {
                if (App.IsConnected)
                {
                    return await App.APIManager.PostDataObjectAndGetHTTPResnponseAsync<List<AcceptDeclineModel>>(tenderList, Config.RejectTender);
                }
                else
                    App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }

        public async Task<List<DeclineReasonCodes>> GetDeclineReasonCodes(string tenderedLevel)
        {
            try
            {
                if (App.IsConnected)
                {
                    // The URL is built by a Config method rather than by concatenation, so that
                    // method decides where tenderedLevel goes.
                    string url = Config.GetDeclineReasonCodes(tenderedLevel);
                    return await GetDataResponse<List<DeclineReasonCodes>>(url);
                }
                else
                    App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Forwards to App.APIManager.GetDataObjectFromAPI. The new() constraint limits T to types
        /// with a public parameterless constructor, such as TenderModel and List.
        /// </summary>
        async Task<T> GetDataResponse<T>(string Url) where T : new()
        {

            return await App.APIManager.GetDataObjectFromAPI<T>(Url);
        }


    }
}
