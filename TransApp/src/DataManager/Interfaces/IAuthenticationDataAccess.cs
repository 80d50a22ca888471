/*
 * One-time-password flow: GetOTP requests a code for a user, and VerifyOTP checks a code and
 * returns a bool.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace TransApp.DataManager.Interfaces
{
    public interface IAuthenticationDataAccess
    {
        Task<HttpResponseMessage> GetOTP(string customerEmail, string mobileNumber, string userId);
        Task<bool> VerifyOTP(string otp, string userId);
    }
}
