/*
 * Login calls: GetUserPersona takes a base request, while log in and log out each take a
 * LoginRequestModel and return the raw HTTP response.
 */
using System.Net.Http;
using System.Threading.Tasks;
using TransApp.Model;
using TransApp.Model.OAuth;
using TransApp.Model.UserProfile;

namespace TransApp.DataManager.Interfaces
{
    public interface ILoginDataAccess
    {
        Task<UserPersonaModel> GetUserPersona(BaseRequestModel request);
        Task<HttpResponseMessage> LoginTheUser(LoginRequestModel request);
        Task<HttpResponseMessage> LogoutTheUser(LoginRequestModel request);
    }
}
