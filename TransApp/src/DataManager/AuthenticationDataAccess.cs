using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using TransApp.Model;

namespace TransApp.DataManager
{
    /// <summary>
    /// OTP login calls; values are URL encoded into the query string.
    /// </summary>
    public class AuthenticationDataAccess : Interfaces.IAuthenticationDataAccess
    {
        public async Task<HttpResponseMessage> GetOTP(string customerEmail, string mobileNumber, string userId)
        {

            return await App.APIManager.PostDataObjectAsync<object, HttpResponseMessage>(null, Config.GetOTP + "?emailCustomer=" + WebUtility.UrlEncode(customerEmail) + "&mobileNumber=" + WebUtility.UrlEncode(mobileNumber) + "&userId=" + WebUtility.UrlEncode(userId));
        }

        public async Task<bool> VerifyOTP(string otp, string userId)
        {
            var response = await App.APIManager.PostDataObjectAsync<object, BaseResponseModel>(null, Config.VerifyOTP + "?otp=" + WebUtility.UrlEncode(otp) + "&userId=" + WebUtility.UrlEncode(userId));
            
            // Only an Info of "valid" counts as verified; "invalid", any other text, a null Info
            // or no answer does not.
            return response?.Info == "valid";
        }
    }
}
