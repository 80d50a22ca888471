/*
 * Handles the sign-in calls through App.APIManager: fetching the user persona, logging in and
 * logging out, each posting a request model to its Config endpoint. None of the methods catch
 * exceptions or check App.IsConnected, so failures reach the caller. Login and logout return the
 * raw HttpResponseMessage, so status codes stay visible to the caller.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Model.OAuth;
using TransApp.Model.UserProfile;

namespace TransApp.DataManager
{
    public class LoginDataAccess : ILoginDataAccess
    {
        private readonly IAnalyticsFactory _logWriter;

        public LoginDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        /// <summary>
        /// Returns whatever PostDataObjectAsync yields, with no null or status handling of its own.
        /// </summary>
        public async Task<UserPersonaModel> GetUserPersona(BaseRequestModel request)
        {
            var response = await App.APIManager.PostDataObjectAsync<BaseRequestModel, UserPersonaModel>(request, Config.GetUserPersona);
            return response;
        }

        public async Task<HttpResponseMessage> LoginTheUser(LoginRequestModel request)
        {
            App.APIManager.SetRetryCount(0);  // Login is not retried: once the user is known to be unauthorized, a retry is pointless
            return await App.APIManager.PostDataObjectAsync_ForLogin<LoginRequestModel, HttpResponseMessage>(request, Config.Login);
        }

        public async Task<HttpResponseMessage> LogoutTheUser(LoginRequestModel request)
        {
            return await App.APIManager.PostDataObjectAndGetHTTPResnponseAsync<LoginRequestModel>(request, Config.Logout);
        }

    }
}
