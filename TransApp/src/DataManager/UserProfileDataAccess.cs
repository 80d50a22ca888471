/*
 * Reads go through GetDataResponse and JSON writes through Post, both of which show the
 * not-connected alert. Uploads build MultipartFormDataContent and send it through PostMultiPart.
 * The two picture downloads call App.APIManager directly and skip the alert. Each path checks
 * App.IsConnected first and logs exceptions to the injected writer, the only state kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using TransApp.Base;
using TransApp.DataManager.Interfaces;
using TransApp.Model;

namespace TransApp.DataManager
{
    /// <summary>
    /// The user's profile and pictures, and attachment uploads (one multipart request per
    /// attachment). Reads answer null and writes false when offline or after a logged exception.
    /// </summary>
    public class UserProfileDataAccess : IUserProfileDataAccess
    {
        private readonly IAnalyticsFactory _logWriter;

        public UserProfileDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        public async Task<List<UserProfileModel>> GetUsers()
        {
            return await GetDataResponse<List<UserProfileModel>>(Config.GetUsers);
        }

        public async Task<UserProfileModel> GetUserProfileInfo(string userId)
        {
            return await GetDataResponse<UserProfileModel>(Config.GetUserProfile + "?userId=" + userId);
        }

        public async Task<bool> UpdateUserProfileInfo(UserProfileModel userProfileModel)
        {
            // A false result covers a server refusal as well as offline and exception cases.
            return await Post<UserProfileModel, bool>(userProfileModel, Config.UpdateUserProfile);
        }

        /// <summary>
        /// Pictures load beside the page's data, so being offline raises no alert.
        /// </summary>
        public async Task<byte[]> GetUserProfilePic(BaseRequestModel reqModel)
        {
            try
            {
                if (App.IsConnected)
                {
                    return await App.APIManager.GetImageByteArrayUsingPostRequest(reqModel, Config.GetUserProfilePic);
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }

        public async Task<bool> UploadUserProfilePic(byte[] image)
        {
            var content = new MultipartFormDataContent();
            // A null image becomes an empty byte array, so a request with an empty file part named
            // ProfilePic.jpg is still sent.
            content.Add(new ByteArrayContent(image ?? new byte[0]), "file", "ProfilePic.jpg");
            return await PostMultiPart(content, Config.UploadUserProfilePic);
        }

        /// <summary>
        /// True when every attachment went up; the replay of a queued upload (a JSON list of
        /// these models) comes here too.
        /// </summary>
        public async Task<bool> UploadEntityAttachments(List<BaseEntityAttachmentModel> attachments)
        {
            // A null or empty list starts as false and sends nothing, so there being nothing to
            // upload reports false.
            var uploaded = attachments?.Count > 0;
            foreach (var attachment in attachments ?? new List<BaseEntityAttachmentModel>())
            {
                // The enum fields go in as their ToString names. A null EntityCode or
                // UploadedDateTime is sent as an empty part; the date goes under the part name
                // intiatedDate.
                var content = new MultipartFormDataContent
                {
                    { new StringContent(attachment.EntityType.ToString()), "EntityType" },
                    { new StringContent(attachment.EntityCode ?? string.Empty), "EntityCode" },
                    { new StringContent(attachment.Category.ToString()), "Category" },
                    { new StringContent(attachment.FileType.ToString()), "FileType" },
                    { new StringContent(attachment.UploadedDateTime ?? string.Empty), "intiatedDate" }
                };
                // A FilePath of "/docs/scan.jpg" gives the name "scan.jpg". Without a path, the
                // name is the category and entity code joined by an underscore.
                var name = string.IsNullOrEmpty(attachment.FilePath)
                    ? $"{attachment.Category}_{attachment.EntityCode}"
                    : Path.GetFileName(attachment.FilePath);
                content.Add(new ByteArrayContent(attachment.File ?? new byte[0]), "file", name);
                // The non-short-circuit &= still awaits every upload. With three attachments where
                // only the second fails, all three are sent and the result is false.
                uploaded &= await PostMultiPart(content, Config.UploadEntityAttachments);
            }
            return uploaded;
        }

        public async Task<bool> DeleteUserProfilePic(BaseRequestModel request)
        {
            return await Post<BaseRequestModel, bool>(request, Config.DeleteUserProfilePic);
        }

        public async Task<byte[]> GetUserPic(string userCode)
        {
            try
            {
                if (App.IsConnected)
                {
                    // Unlike GetUserProfilePic, this is a GET on the same endpoint with userCode
                    // in the query, and it likewise shows no alert when offline.
                    return await App.APIManager.GetFileByteArrayFromAPI(Config.GetUserProfilePic + "?userCode=" + userCode);
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }

        private async Task<bool> PostMultiPart(MultipartFormDataContent content, string url)
        {
            try
            {
                if (App.IsConnected)
                {
                    // The server's reply is deserialised into a bool. False also covers offline
                    // and exception cases.
                    return await App.APIManager.PostMultiPartContentAsync<bool>(content, url);
                }
                App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return false;
        }

        private async Task<T> GetDataResponse<T>(string url)
        {
            try
            {
                if (App.IsConnected)
                {
                    return await App.APIManager.GetDataObjectFromAPI<T>(url);
                }
                App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return default(T);
        }

        private async Task<TResult> Post<TRequest, TResult>(TRequest request, string url)
        {
            try
            {
                if (App.IsConnected)
                {
                    // For the bool callers here, default(TResult) is false.
                    return await App.APIManager.PostDataObjectAsync<TRequest, TResult>(request, url);
                }
                App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return default(TResult);
        }
    }
}
