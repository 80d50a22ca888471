/*
 * Async carrier home-page calls: fetch tendered and accepted offers for a carrier code, accept or
 * decline a batch of tenders, and list the decline reason codes for a load type.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TransApp.Model.Carrier;
using TransApp.Model.TripDetail;

namespace TransApp.DataManager.CarrierDataAccess.Interface
{
    public interface ICarrierHomePageDataAccess
    {
        Task<TenderModel> GetTenderedOffers(string CarrierCode);
        Task<TenderModel> GetAcceptedOffers(string CarrierCode);
        Task<HttpResponseMessage> AcceptTender(List<AcceptDeclineModel> tenderList);
        Task<HttpResponseMessage> DeclineTender(List<AcceptDeclineModel> tenderList);
        Task<List<DeclineReasonCodes>> GetDeclineReasonCodes(string loadType);
    }
}
