/*
 * Backs the user profile screen. Each navigation loads the profile for the stored user name on a
 * background task, copies it into bindable fields and shows the fetched picture or a placeholder.
 * Contact fields (name, email, phone) and asset fields (tractor number, license, DOT id) are
 * editable one section at a time. Focus commands save the whole profile when a field loses focus
 * or holds an empty string, and email and phone are checked first. Photo commands pick or shoot an
 * image, upload its bytes and send a "ReloadImage" message, or delete the picture and restore the
 * placeholder. Saving, uploading and removing first check App.IsConnected.
 */
namespace TransApp.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using Plugin.Media;
    using Plugin.Media.Abstractions;
    using TransApp.DataManager.Interfaces;
    using TransApp.Localization;
    using TransApp.Model;
    using TransApp.Base;
    using TransApp.Helper;
    using TransApp.Utility;
    using TransApp.Views.Pages;
    using Xamarin.Forms;
    using BrariNor.Xamarin.Core.DependencyInjection;

    public class UserProfileViewModel : BaseViewModel
    {
        #region Private members

        /// <summary>
        /// Bound picture. It is reset to the NoUserPic.jpg placeholder on every load and replaced
        /// by the server picture or a newly captured one.
        /// </summary>
        private ImageSource _profilePicImageSource;

        private ImageSource _qrCodeImageSource;

        private string _dotId;

        private string _name;

        private string _primaryTelephoneNum; // contact info field

        private string _email; // contact info field

        private string _tractorNumber; // asset info field

        private string _tractorLicenseNumber; // asset info field

        private string _lastSyncDateTime;

        /// <summary>
        /// Editable flags. InitializeCommands sets all six to false, and the two section edit
        /// commands switch the contact trio and the asset trio in opposite directions.
        /// </summary>
        private bool _isEmailEnabled;

        private bool _isNameEnabled;

        private bool _isPhoneEnabled;

        private bool _isLicenseEnabled;

        private bool _isTractorNumEnabled;

        private bool _isDOTIdEnabled;

        /// <summary>
        /// Phone error label and phone underline visibility; ValidatePhoneNumber always sets the
        /// two together.
        /// </summary>
        private bool _isLblPhoneErrorVisible;

        private bool _isvwPhoneNumLineVisible;

        private bool _islblErrorEmailAddressVisible;

        /// <summary>
        /// Raw bytes of the last captured or picked photo. ConvertImageToByteArray fills it, and
        /// the bound image source re-reads these bytes each time it opens a stream.
        /// </summary>
        private byte[] _profilePicImageStream;

        private byte[] _bgImageStream;

        /// <summary>
        /// ShowPopupMenu opens the photo menu. The close, camera and gallery commands hide it, and
        /// so does a remove that runs while connected.
        /// </summary>
        private bool _isPopupVisible;

        private bool _showQRCodePopup;
        
        /// <summary>
        /// Server copy fetched in GetPageDataAsync. Edits go to the separate string properties and
        /// are never written back into this object.
        /// </summary>
        private UserProfileModel _userProfile;

        /// <summary>
        /// Media from the last camera or gallery call. Both callers return on null before
        /// ConvertImageToByteArray reads it, so it must be assigned before that conversion runs.
        /// </summary>
        MediaFile file;

        #endregion // Private members

        #region Properties
        /// <summary>
        /// Focus state of each entry, not written in this class. The matching focus command reads
        /// it to tell gaining focus from losing it.
        /// </summary>
        private bool _isNameFocused;

        private bool _isEmailFocused;

        private bool _isPhoneFocused;

        private bool _isLicenseFocused;

        private bool _isDOTIdFocused;

        private bool _isTractornumberFocused;

        /// <summary>
        /// Per-field error flags. This class only ever clears them, when a field holding text gains
        /// focus.
        /// </summary>
        private bool _showNameError;

        private bool _showLicenseError;

        private bool _showDOTIdError;

        private bool _showTractorError;

        /// <summary>
        /// Underline color shared by the email and phone checks. It is set to BackgroundColor in
        /// InitializeCommands and after a valid email, and to ErrorColor after a failed email or
        /// phone check.
        /// </summary>
        private Color _vwEmailLineColor;
        public Color VwEmailLineColor
        {
            get
            {
                return _vwEmailLineColor;
            }

            set
            {
                SetProperty(ref _vwEmailLineColor, value);
            }
        }

        public bool ShowNameError
        {
            get
            {
                return _showNameError;
            }

            set
            {
                SetProperty(ref _showNameError, value);
            }
        }

        public bool ShowLicenseError
        {
            get
            {
                return _showLicenseError;
            }

            set
            {
                SetProperty(ref _showLicenseError, value);
            }
        }

        public bool ShowDOTIdError
        {
            get
            {
                return _showDOTIdError;
            }

            set
            {
                SetProperty(ref _showDOTIdError, value);
            }
        }

        public bool ShowTractorError
        {
            get
            {
                return _showTractorError;
            }

            set
            {
                SetProperty(ref _showTractorError, value);
            }
        }

        public bool IsNameFocused
        {
            get
            {
                return _isNameFocused;
            }

            set
            {
                SetProperty(ref _isNameFocused, value);
            }
        }

        public bool IsEmailFocused
        {
            get
            {
                return _isEmailFocused;
            }

            set
            {
                SetProperty(ref _isEmailFocused, value);
            }
        }

        public bool IsPhoneFocused
        {
            get
            {
                return _isPhoneFocused;
            }

            set
            {
                SetProperty(ref _isPhoneFocused, value);
            }
        }

        public bool IsLicenseFocused
        {
            get
            {
                return _isLicenseFocused;
            }

            set
            {
                SetProperty(ref _isLicenseFocused, value);
            }
        }

        public bool IsDOTIdFocused
        {
            get
            {
                return _isDOTIdFocused;
            }

            set
            {
                SetProperty(ref _isDOTIdFocused, value);
            }
        }

        public bool IsTractornumberFocused
        {
            get
            {
                return _isTractornumberFocused;
            }

            set
            {
                SetProperty(ref _isTractornumberFocused, value);
            }
        }

        public string LastSyncDateTime
        {
            get
            {
                return _lastSyncDateTime;
            }

            set
            {
                SetProperty(ref _lastSyncDateTime, value);
            }
        }

        public UserProfileModel UserProfile
        {
            get
            {
                return _userProfile;
            }

            set
            {
                SetProperty(ref _userProfile, value);
            }
        }

        /// <summary>
        /// Set to true by the QR command; this class never sets it back to false.
        /// </summary>
        public bool ShowQRCodePopup
        {
            get
            {
                return _showQRCodePopup;
            }

            set
            {
                SetProperty(ref _showQRCodePopup, value);
            }
        }

        public bool IsPopupVisible
        {
            get
            {
                return _isPopupVisible;
            }

            set
            {
                SetProperty(ref _isPopupVisible, value);
            }
        }

        public bool IslblErrorEmailAddressVisible
        {
            get
            {
                return _islblErrorEmailAddressVisible;
            }

            set
            {
                SetProperty(ref _islblErrorEmailAddressVisible, value);
            }
        }

        public bool IsLblPhoneErrorVisible
        {
            get
            {
                return _isLblPhoneErrorVisible;
            }

            set
            {
                SetProperty(ref _isLblPhoneErrorVisible, value);
            }
        }

        public bool IsvwPhoneNumLineVisible
        {
            get
            {
                return _isvwPhoneNumLineVisible;
            }

            set
            {
                SetProperty(ref _isvwPhoneNumLineVisible, value);
            }
        }

        public bool IsEmailEnabled
        {
            get
            {
                return _isEmailEnabled;
            }

            set
            {
                SetProperty(ref _isEmailEnabled, value);
            }
        }

        public bool IsNameEnabled
        {
            get
            {
                return _isNameEnabled;
            }

            set
            {
                SetProperty(ref _isNameEnabled, value);
            }
        }

        public bool IsPhoneEnabled
        {
            get
            {
                return _isPhoneEnabled;
            }

            set
            {
                SetProperty(ref _isPhoneEnabled, value);
            }
        }

        public bool IsLicenseEnabled
        {
            get
            {
                return _isLicenseEnabled;
            }

            set
            {
                SetProperty(ref _isLicenseEnabled, value);
            }
        }

        public bool IsTractorNumEnabled
        {
            get
            {
                return _isTractorNumEnabled;
            }

            set
            {
                SetProperty(ref _isTractorNumEnabled, value);
            }
        }

        public bool IsDOTIdEnabled
        {
            get
            {
                return _isDOTIdEnabled;
            }

            set
            {
                SetProperty(ref _isDOTIdEnabled, value);
            }
        }

        public ImageSource ProfilePicImageSource
        {
            get
            {
                return _profilePicImageSource;
            }

            set
            {
                SetProperty(ref _profilePicImageSource, value);
            }
        }
        
        public ImageSource QrCodeImageSource
        {
            get
            {
                return _qrCodeImageSource;
            }

            set
            {
                SetProperty(ref _qrCodeImageSource, value);
            }
        }

        public byte[] ProfilePicImageByteArray
        {
            get
            {
                return _profilePicImageStream;
            }

            set
            {
                SetProperty(ref _profilePicImageStream, value);
            }
        }

        public byte[] BGImageStream
        {
            get
            {
                return _bgImageStream;
            }

            set
            {
                SetProperty(ref _bgImageStream, value);
            }
        }

        public string DOTId
        {
            get
            {
                return _dotId;
            }
            set
            {
                SetProperty(ref _dotId, value);
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                SetProperty(ref _name, value);
            }
        }

        public string Email
        {
            get
            {
                return _email;
            }

            set
            {
                SetProperty(ref _email, value);
            }
        }
        public string PrimaryTelephoneNumber
        {
            get
            {
                return _primaryTelephoneNum;
            }

            set
            {
                SetProperty(ref _primaryTelephoneNum, value);
            }
        }

        public string TractorNumber
        {
            get
            {
                return _tractorNumber;
            }

            set
            {
                SetProperty(ref _tractorNumber, value);
            }
        }

        public string TractorLicenseNumber
        {
            get
            {
                return _tractorLicenseNumber;
            }

            set
            {
                SetProperty(ref _tractorLicenseNumber, value);
            }
        }

        /// <summary>
        /// Computed on every read from App.UserPersonaData and null when no persona is loaded.
        /// Because it is computed, it raises no change notification.
        /// </summary>
        public string UserEntityCode
        {
            get
            {
                return App.UserPersonaData?.EntityCode;
            }
        }

        /// <summary>
        /// Each focus command is assigned in InitializeCommands; the private setters keep them from
        /// being replaced from outside.
        /// </summary>
        public TrackCommand NameFocusedCommand { get; private set; }
        public TrackCommand EmailFocusedCommand { get; private set; }
        public TrackCommand PhoneFocusedCommand { get; private set; }
        public TrackCommand LicenseNumFocusedCommand { get; private set; }
        public TrackCommand DOTIdFocusedCommand { get; private set; }
        public TrackCommand TractorNumberFocusedCommand { get; private set; }
        public TrackCommand GeoSwitchToggled { get; set; }

        public TrackCommand ProfilePicTapped
        {
            get;set;
        }
        public TrackCommand QRCodeTapped
        {
            get;
            set;
        }
        public TrackCommand CameraTapped
        {
            get;
            set;
        }
        public TrackCommand ContactSectionEditTapped
        {
            get;
            set;
        }
        public TrackCommand VehicleSectionEditTapped
        {
            get;
            set;
        }
        public TrackCommand PopUpCloseTapped
        {
            get;
            set;
        }
        public TrackCommand RemovePhotoIconTapped
        {
            get;
            set;
        }
        public TrackCommand CameraIconSelected
        {
            get;
            set;
        }
        public TrackCommand GalleryIconSelected
        {
            get;
            set;
        }
        #endregion

        #region Constructor
        
        
        /// <summary>
        /// If command setup throws, the exception is logged and shown as an alert instead of
        /// failing construction, and any commands not yet assigned stay null.
        /// </summary>
        public UserProfileViewModel()
        {
            try
            {
               this.InitializeCommands();               
            }
            catch (Exception ex)
            {
                _logWriter?.LogException(ex, null);
                this.ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"),
                                       TransportResource.Rx("Ok"));
                return;
            }
        }
        #endregion // Constructor

        #region Methods

        /// <summary>
        /// Loads the screen data on a thread-pool task without awaiting it. NavigatedTo therefore
        /// returns at once, and bound properties are set from a background thread while IsBusy is
        /// true.
        /// </summary>
        private void GetPageDataAsync()
        {
            Task.Run(async () =>
            {
                IsBusy = true;
                // The placeholder goes in first so that it remains if no picture is found below.
                this.ProfilePicImageSource = ImageSource.FromFile("NoUserPic.jpg");
                // The profile is requested for the "UserName" value stored in shared preferences,
                // which defaults to an empty string.
                UserProfile = await this._userProfileDataAcess.GetUserProfileInfo(App.SharedPreferences.Get("UserName", "", true));
                // Fields are filled before the picture request; a null profile leaves the earlier
                // values in place.
                SetUserProfileFields(UserProfile);
                ImageSource profilePic = await this.GetUserProfilePic();
                // A null picture keeps the placeholder set above.
                if (profilePic != null)
                {
                    this.ProfilePicImageSource = profilePic;
                }
                IsBusy = false;
                return;

            });
        }

        /// <summary>
        /// Public, but it resets state. Calling it again makes every field read-only, closes the
        /// menu and replaces every command instance.
        /// </summary>
        public void InitializeCommands()
        {
            IsPopupVisible = false;
            IsDOTIdEnabled = false;
            IsEmailEnabled = false;
            IsNameEnabled = false;
            IsPhoneEnabled = false;
            IsLicenseEnabled = false;
            IsTractorNumEnabled = false;
            this.ProfilePicTapped = new TrackCommand(this, this.ShowProfilePic);
            this.QRCodeTapped = new TrackCommand(this, this.ShowQrCodePopup);
            this.CameraTapped = new TrackCommand(this, this.ShowPopupMenu);
            this.ContactSectionEditTapped = new TrackCommand(this, this.ContactSectionEdited);
            this.VehicleSectionEditTapped = new TrackCommand(this, this.VehicleSectionEdited);
            this.PopUpCloseTapped = new TrackCommand(this, this.ClosePopMenu);
            this.RemovePhotoIconTapped = new TrackCommand(this, this.RemoveProfilePic);
            this.CameraIconSelected = new TrackCommand(this, this.CameraIconTapped);
            this.GalleryIconSelected = new TrackCommand(this, this.GalleryIconTapped);
            this.NameFocusedCommand = new TrackCommand(this, this.OnNameFocused);
            this.EmailFocusedCommand = new TrackCommand(this, this.OnEmailFocused);
            this.PhoneFocusedCommand = new TrackCommand(this, this.OnPhoneFocused);
            this.TractorNumberFocusedCommand = new TrackCommand(this, this.OnTractorNumberFocusedCommand);
            this.LicenseNumFocusedCommand = new TrackCommand(this, this.OnLicenseNumberFocused);
            this.DOTIdFocusedCommand = new TrackCommand(this, this.OnDotIdFocused);
            // Reads a Color from the application resource dictionary. A missing key or a value of
            // another type throws, and the constructor catches and reports that.
            VwEmailLineColor = (Color)Application.Current.Resources["BackgroundColor"];            
        }

        /// <summary>
        /// Handles both focus changes of the license entry. Leaving it (IsLicenseFocused false), or
        /// holding an empty string, saves the whole profile; entering it with text clears
        /// ShowLicenseError. Example: focused with "" saves, while focused with null takes the else
        /// branch, because null is not equal to string.Empty.
        /// </summary>
        private void OnLicenseNumberFocused()
        {
            if (TractorLicenseNumber == string.Empty || !this.IsLicenseFocused)
            {
                UpdateUserProfile();
            }
            else
            {
                ShowLicenseError = false;
            }
        }

        /// <summary>
        /// Same rule as the license entry: save on blur or on an empty string, otherwise clear
        /// ShowTractorError.
        /// </summary>
        private void OnTractorNumberFocusedCommand()
        {
            if (TractorNumber == string.Empty || !this.IsTractornumberFocused)
            {
                UpdateUserProfile();
            }
            else
            {
                ShowTractorError = false;
            }
        }

        /// <summary>
        /// Same rule for the DOT id: save on blur or on an empty string, otherwise clear
        /// ShowDOTIdError.
        /// </summary>
        private void OnDotIdFocused()
        {
            if (DOTId == string.Empty || !this.IsDOTIdFocused)
            {
                UpdateUserProfile();
            }
            else
            {
                ShowDOTIdError = false;
            }
        }

        /// <summary>
        /// On blur or an empty string, ValidatePhoneNumber sets the phone error flags and saves the
        /// profile if the number is valid. An invalid result then turns the shared underline to
        /// ErrorColor, while a valid one leaves the color as it is. Gaining focus with text only
        /// hides the phone error label.
        /// </summary>
        private void OnPhoneFocused()
        {
            if (PrimaryTelephoneNumber == string.Empty || !this.IsPhoneFocused)
            {
                if (!ValidatePhoneNumber(PrimaryTelephoneNumber))
                {
                    this.VwEmailLineColor = (Color)Application.Current.Resources["ErrorColor"];
                    return;
                }
            }
            else
            {
                IsLblPhoneErrorVisible = false;
            }
        }

        /// <summary>
        /// Same trigger as the other fields, but the save happens inside ValidateEmailAddress and
        /// only for a passing address. An empty string is still validated, so "" is saved only if
        /// ValidationHelper accepts it. The underline becomes ErrorColor on failure and
        /// BackgroundColor on success.
        /// </summary>
        private void OnEmailFocused()
        {

            if (Email == string.Empty || !this.IsEmailFocused)
            {
                if (!ValidateEmailAddress(Email))
                {
                    this.VwEmailLineColor = (Color)Application.Current.Resources["ErrorColor"];
                    return;
                }
                else
                {

                    this.VwEmailLineColor = (Color)Application.Current.Resources["BackgroundColor"];
                }
            }
            else
            {
                IslblErrorEmailAddressVisible = false;
            }
        }

        /// <summary>
        /// Name follows the plain rule: save on blur or on an empty string, otherwise hide
        /// ShowNameError.
        /// </summary>
        private void OnNameFocused()
        {
            if (Name == string.Empty || !this.IsNameFocused)
            {
                UpdateUserProfile();   
            }
            else
            {
                ShowNameError = false;
            }
        }

        /// <summary>
        /// Copies the six editable values from a fetched model into the bound properties; a null
        /// model changes nothing. The parameter shadows the _userProfile field, so only the
        /// argument is read.
        /// </summary>
        public void SetUserProfileFields(UserProfileModel _userProfile)
        {
            if (_userProfile != null)
            {
                this.Name = _userProfile.name;
                this.Email = _userProfile.email;
                this.PrimaryTelephoneNumber = _userProfile.priTelPhn;
                this.TractorNumber = _userProfile.tractorNumber;
                this.TractorLicenseNumber = _userProfile.tractorLicenseNumber;
                this.DOTId = _userProfile.dotIdn; 
            }
        }
        /// <summary>
        /// When offline, the tap returns before anything changes and leaves the menu open.
        /// Otherwise the delete is only queued, so the placeholder appears and IsBusy turns false
        /// before the server call ends.
        /// </summary>
        private void RemoveProfilePic()
        {
            if(!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsBusy = true;
            DeleteUserProfilePic();
            this.ProfilePicImageSource = ImageSource.FromFile("NoUserPic.jpg");
            this.IsPopupVisible = false;
            IsBusy = false;
        }

        private void ClosePopMenu()
        {
            this.IsPopupVisible = false;
        }

        private void SetContactInfoFieldsEditable(bool value)
        {
            IsEmailEnabled = value;
            IsNameEnabled = value;
            IsPhoneEnabled = value;
        }

        private void SetAssetInfoFieldsEditable(bool value)
        {
            IsLicenseEnabled = value;
            IsTractorNumEnabled = value;
            IsDOTIdEnabled = value;
        }

        /// <summary>
        /// The vehicle and contact sections are exclusive: opening one for editing locks the other.
        /// </summary>
        private void VehicleSectionEdited()
        {
            SetAssetInfoFieldsEditable(true);
            SetContactInfoFieldsEditable(false);
        }

        private void ContactSectionEdited()
        {
            SetAssetInfoFieldsEditable(false);
            SetContactInfoFieldsEditable(true);
        }
        private void ShowPopupMenu()
        {
            this.IsPopupVisible = true;
        }
        private void ShowQrCodePopup()
        {
            this.ShowQRCodePopup = true;
        }

        /// <summary>
        /// Needs a connection. It pushes ProfileImagePage with the current image source and an
        /// empty string as its second argument.
        /// </summary>
        private async Task ShowProfilePic()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            await Application.Current.MainPage.Navigation.PushAsync(new ProfileImagePage(this.ProfilePicImageSource, ""));
        }

        /// <summary>
        /// Sends all six current field values, not only the one that changed, with the user id
        /// taken from App.UserPersonaData. When offline it shows the alert and saves nothing. The
        /// request is queued on the main thread, so this method returns before the save finishes.
        /// </summary>
        public void UpdateUserProfile()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var request = new UserProfileModel();
                    request.userId = App.UserPersonaData?.userId;
                    request.dotIdn  = this.DOTId;
                    request.email = this.Email;
                    request.name = this.Name;
                    request.priTelPhn = this.PrimaryTelephoneNumber;
                    request.tractorLicenseNumber = this.TractorLicenseNumber;
                    request.tractorNumber = this.TractorNumber;
                    // Only a successful update copies the new name into App.UserPersonaData, which
                    // keeps the in-memory persona in step with the server.
                    if (await this._userProfileDataAcess.UpdateUserProfileInfo(request))
                    {
                        App.UserPersonaData.Name = request.name;
                    }
                });
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Uploads the raw image bytes with IsBusy set during the call. When offline it returns
        /// without uploading, yet ConvertImageToByteArray still shows the new picture locally.
        /// </summary>
        public async Task UploadUserProfilePic(byte[] imageByteArray)
        {
           if(!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsBusy = true;
            await this._userProfileDataAcess.UploadUserProfilePic(imageByteArray);
            IsBusy = false;
        }

        /// <summary>
        /// Queues the delete on the main thread and returns at once. The request sends the
        /// persona's EntityCode as userId, where UpdateUserProfile sends the persona's userId, and
        /// it also carries the current access token.
        /// </summary>
        public void DeleteUserProfilePic()
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    BaseRequestModel baseRequestModel = new BaseRequestModel();
                    baseRequestModel.userId = App.UserPersonaData?.EntityCode;
                    baseRequestModel.accessToken = App.AccessToken;
                    await this._userProfileDataAcess.DeleteUserProfilePic(baseRequestModel);
                });
            }
            catch (Exception)
            {
                IsBusy = false;

            }
        }

        /// <summary>
        /// The menu is hidden before the capture starts.
        /// </summary>
        private async Task CameraIconTapped()
        {
            this.IsPopupVisible = false;
            await this.GetPictureFromCamera();
        }

        private async Task GalleryIconTapped()
        {
            this.IsPopupVisible = false;
            await this.GetPictureFromGallery();
        }

        /// <summary>
        /// Gallery flow: show an alert and stop when picking is unsupported, pick a medium-size
        /// photo, treat a null result as a cancel, and otherwise convert and upload it. Each return
        /// path resets IsBusy, and so does the catch, which logs the exception and shows its
        /// message.
        /// </summary>
        private async Task GetPictureFromGallery()
        {
            try
            {
                IsBusy = true;
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert(TransportResource.Rx("PhotosNotSupported"),
                                                                    TransportResource.Rx("NoPermissionToPhotos"),
                                                                    TransportResource.Rx("Ok"));
                    return;
                }

                file = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions()
                {
                    PhotoSize = PhotoSize.Medium,
                });
                if (file is null)
                {
                    IsBusy = false;
                    return;
                }

                await ConvertImageToByteArray();
                IsBusy = false;
            }
            catch (Exception ex)
            {
                var _logWriter = IocHelper.Resolve<ILogWriter>();
                _logWriter?.WriteError(ex, true, "GetPictureFromGallery");
                await Application.Current.MainPage.DisplayAlert(TransportResource.Rx("Message"), ex.Message, TransportResource.Rx("Ok"));
                IsBusy = false;
            }
        }

        private async Task GetPictureFromCamera()
        {
            try
            {
                IsBusy = true;
                // The media plugin is initialized before its camera availability flags are read.
                await CrossMedia.Current.Initialize();
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert(TransportResource.Rx("Message"), TransportResource.Rx("NoCameraSupport"), TransportResource.Rx("Ok"));
                    return;
                }

                // Uses the front camera, allows cropping and saves the photo as ProfilePic.jpg
                // under a TransApp directory at compression quality 50.
                this.file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    DefaultCamera = CameraDevice.Front,
                    AllowCropping = true,
                    Directory = "TransApp",
                    Name = "ProfilePic.jpg",
                    PhotoSize = PhotoSize.MaxWidthHeight,
                    CompressionQuality = 50
                });
                // A null result means no photo was taken, so nothing is converted or uploaded.
                if (file is null)
                {
                    IsBusy = false;
                    return;
                }

                await ConvertImageToByteArray();
                IsBusy = false;
            }
            catch (Exception ex)
            {
                var _logWriter = IocHelper.Resolve<ILogWriter>();
                _logWriter?.WriteError(ex, true, "GetPictureFromCamera");

                await Application.Current.MainPage.DisplayAlert(TransportResource.Rx("PhotosNotSupported"), ex.Message, TransportResource.Rx("Ok"));
                IsBusy = false;
            }
        }

        /// <summary>
        /// Reads the whole media stream into ProfilePicImageByteArray and uploads those bytes. It
        /// then binds an ImageSource whose factory builds a fresh MemoryStream over the same bytes
        /// on every read, so the image can be loaded more than once. The "ReloadImage" message,
        /// sent with this instance as sender, lets subscribers refresh after the change.
        /// </summary>
        private async Task ConvertImageToByteArray()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                file.GetStream().CopyTo(memoryStream);
                this.ProfilePicImageByteArray = memoryStream.ToArray();
            }

            await UploadUserProfilePic(this.ProfilePicImageByteArray);
            var profilePic = ImageSource.FromStream(() =>
            {
                return new MemoryStream(this.ProfilePicImageByteArray);
            });
            this.ProfilePicImageSource = profilePic;
            MessagingCenter.Send<object>(this, "ReloadImage");
        }

        /// <summary>
        /// Shows or hides the email error label according to ValidationHelper's result. A valid
        /// address also triggers UpdateUserProfile, so true means a save was queued or the offline
        /// alert was shown. Exceptions are logged, reported through an alert that is not awaited,
        /// and treated as invalid.
        /// </summary>
        internal bool ValidateEmailAddress(string email)
        {
            try
            {
                if (!ValidationHelper.ValidateEmailAddress(email))
                {
                    IslblErrorEmailAddressVisible = true;
                    return false;
                }
                else
                {
                    IslblErrorEmailAddressVisible = false;
                    UpdateUserProfile();
                    return true;
                }
            }
            catch (Exception ex)
            {
                var _logWriter = IocHelper.Resolve<ILogWriter>();
                _logWriter?.WriteError(ex, true, "ValidateEmailAddress");
                Application.Current.MainPage.DisplayAlert(TransportResource.Rx("PhotosNotSupported"), ex.Message, TransportResource.Rx("Ok"));
                return false;
            }
        }

        /// <summary>
        /// Phone counterpart of ValidateEmailAddress. An invalid number shows both the error label
        /// and the phone underline, and a valid one hides both and saves the profile.
        /// </summary>
        internal bool ValidatePhoneNumber(string phoneNumber)
        {
            try
            {
                if (!ValidationHelper.ValidatePhoneNumber(phoneNumber))
                {
                    IsLblPhoneErrorVisible = true;
                    IsvwPhoneNumLineVisible = true;
                    return false;
                }
                else
                {
                    IsLblPhoneErrorVisible = false;
                    IsvwPhoneNumLineVisible = false;
                    UpdateUserProfile();
                    return true;
                }
            }
            catch (Exception ex)
            {
                var _logWriter = IocHelper.Resolve<ILogWriter>();
                _logWriter?.WriteError(ex, true, "ValidatePhoneNumber");
                Application.Current.MainPage.DisplayAlert(TransportResource.Rx("PhotosNotSupported"), ex.Message, TransportResource.Rx("Ok"));
                return false;
            }
        }

        /// <summary>
        /// Every navigation to the page reloads the profile and picture in the background after the
        /// base handling.
        /// </summary>
        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            this.GetPageDataAsync();
        }
        #endregion // Methods
    }
}
