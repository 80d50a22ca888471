/*
 * User profile calls: list users, read and update one profile, get, upload and delete the profile
 * picture as bytes, fetch another user's picture by code, and upload entity attachments. Every
 * write reports success as a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Model;
using TransApp.Model.UserProfile;

namespace TransApp.DataManager.Interfaces
{
    public interface IUserProfileDataAccess
    {
        Task<List<UserProfileModel>> GetUsers();
        Task<UserProfileModel> GetUserProfileInfo(string userId);
        Task<bool> UpdateUserProfileInfo(UserProfileModel userProfileModel);
        Task<byte[]> GetUserProfilePic(BaseRequestModel reqModel);
        Task<bool> UploadUserProfilePic(byte[] image);
        Task<bool> UploadEntityAttachments(List<BaseEntityAttachmentModel> attachments);
        Task<bool> DeleteUserProfilePic(BaseRequestModel request);
        Task<byte[]> GetUserPic(string userCode);
    }
}
