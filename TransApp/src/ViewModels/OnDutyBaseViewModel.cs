/*
 * Base for the on-duty view models. It keeps the injected on-duty data access and a RelatedDrivers
 * list that GetRelatedDrivers fills from the server, attaching a profile image to each driver.
 * Pictures are fetched one driver at a time through the user-profile data access, with the driver
 * code as the user id and the current App.AccessToken.
 */
using TransApp.Base;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Model.OnDuty;
using TransApp.DataManager.Interfaces;
using System.IO;
using System.Collections.Generic;
using Xamarin.Forms;

namespace TransApp.ViewModels
{
    public class OnDutyBaseViewModel : BaseViewModel
    {
        protected readonly IOnDutyDataAccess _onDutyPageDataAccess;
        private List<AllDrivers> _relatedDrivers;
        /// <summary>
        /// Derived view models pass the on-duty data access in; in this class it is used only by
        /// GetRelatedDrivers.
        /// </summary>
        public OnDutyBaseViewModel(IOnDutyDataAccess onDutyDataAccess)
        {
            _onDutyPageDataAccess = onDutyDataAccess;
        }

        public List<AllDrivers> RelatedDrivers
        {
            get { return _relatedDrivers; }
            set { SetProperty<List<AllDrivers>>(ref _relatedDrivers, value, "RelatedDrivers"); }
        }

        private bool _isDriverStatusChanged;

        public bool IsDriverStatusChanged
        {
            get { return _isDriverStatusChanged; }
            set { SetProperty(ref _isDriverStatusChanged, value, "IsDriverStatusChanged"); }
        }

        /// <summary>
        /// This method will get the list of drivers if the customer allowed access.
        /// </summary>
        public async System.Threading.Tasks.Task GetRelatedDrivers()
        {
            // Does nothing unless team or relay driving is enabled and the device is online; in
            // every other case RelatedDrivers keeps its earlier value.
            if (IsTeamDriverEnabled || IsRelayDriverEnabled)
            {
                if (!App.IsConnected)
                {
                    return;
                }
                RelatedDrivers _rltedDriversResponse = await _onDutyPageDataAccess.GetRelatedDrivers();
                RelatedDrivers = _rltedDriversResponse?.data?.allDrivers;
                // If the response carries no driver list, RelatedDrivers is null and no photos
                // are loaded.
                foreach (var item in RelatedDrivers ?? new List<AllDrivers>())
                {
                    if (item != null)
                    {
                        // Awaited inside the loop, so pictures load one after another; null
                        // entries are skipped.
                        var ProfilePicImageByteArray = await GetImageByteArray(item?.driverCD);
                        if (ProfilePicImageByteArray?.Length > 0)
                        {
                            // The factory creates a fresh MemoryStream over the same bytes each
                            // time the image is read, so the source can be loaded more than once.
                            item.userImage = ImageSource.FromStream(() =>
                            {
                                return new MemoryStream(ProfilePicImageByteArray);
                            });
                        }
                        else
                        {
                            // An empty or missing picture falls back to the NoUserPic.jpg
                            // placeholder.
                            item.userImage = ImageSource.FromFile("NoUserPic.jpg");
                        }
                    }
                }

            }
        }

        private async System.Threading.Tasks.Task<byte[]> GetImageByteArray(string userId)
        {
            var _userPersonaModel = new BaseRequestModel
            {
                userId = userId,
                accessToken = App.AccessToken
            };

            return await _userProfileDataAcess.GetUserProfilePic(_userPersonaModel);
        }
    }
}
