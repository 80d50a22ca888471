/*
 * Posts a CPSRequestModel as JSON to the cpstime route of Constants.BASE_URL and returns the
 * parsed reply; whether a failure status throws or comes back in the model follows RestClient's
 * BaseResult rule.
 */
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Model.CPSTime;

namespace BrariNor.Xamarin.Core.ApiService.ClientApis.CPSTimeApi
{
    public interface ICpsTimeApi
    {
        Task<CPSResponseModel> GetCPSTimestamp(CPSRequestModel request);
    }

    public class CpsTimeApi : ICpsTimeApi
    {
        private readonly RestClient _client;

        public CpsTimeApi(RestClient client)
        {
            _client = client;
        }

        public Task<CPSResponseModel> GetCPSTimestamp(CPSRequestModel request)
        {
            return _client.PostAsync<CPSResponseModel>(RestClient.Url("cpstime"), request);
        }
    }
}
