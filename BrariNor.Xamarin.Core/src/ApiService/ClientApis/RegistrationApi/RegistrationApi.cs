/*
 * Posts a RegistrationRequestModel as JSON to the registration route and returns the parsed
 * RegistrationResponseModel. Constants.BASE_URL must be set first, because RestClient.Url builds
 * the address from it.
 */
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Model.Registration;

namespace BrariNor.Xamarin.Core.ApiService.ClientApis.RegistrationApi
{
    public interface IRegistrationApi
    {
        Task<RegistrationResponseModel> RegisterAsync(RegistrationRequestModel request);
    }

    public class RegistrationApi : IRegistrationApi
    {
        private readonly RestClient _client;

        public RegistrationApi(RestClient client)
        {
            _client = client;
        }

        public Task<RegistrationResponseModel> RegisterAsync(RegistrationRequestModel request)
        {
            return _client.PostAsync<RegistrationResponseModel>(RestClient.Url("registration"), request);
        }
    }
}
