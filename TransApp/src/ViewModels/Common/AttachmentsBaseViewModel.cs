/*
 * Runs an attachments page. On navigation it reads a ClientSideAttachmentModel, opens the camera,
 * gallery or file picker that the model names, and turns the result into BaseEntityAttachmentModel
 * items in AttachmentList. The user can then select and delete items and upload the rest, online
 * or into the local database when offline. Picked state lives in Config: camera and gallery picks
 * build up in Config.FilePaths and are read from disk, while file-explorer picks build up in
 * Config.FileDataList and carry their own bytes. LoadAttachmentsPageData must run first, because
 * it resets those lists and the screen flags. The last item in AttachmentList carries the add-tile
 * flag IsAddAttachVisible.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.DependencyServices;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model.HomePage;
using TransApp.Services.Interfaces;
using TransApp.Utility;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// Base view model for attachment pages. Subclasses can read the protected _attachmentFileType
    /// and _entityType that UpdateClientSideAttachmentModel copies from the applied model.
    /// </summary>
    public class AttachmentsBaseViewModel : BaseViewModel
    {
        #region - Instances -
        /// <summary>
        /// Holds file bytes keyed by file name for as long as this view model lives. The bytes
        /// are read again from each picked file whenever the list is rebuilt.
        /// </summary>
        private readonly Dictionary<string, byte[]> tempFileData = new Dictionary<string, byte[]>();
        public TrackCommand AddAttachmentsClicked { get; set; }
        public TrackCommand OnNavBarCancelClicked { get; set; }
        public TrackCommand OnNavBarDeleteClicked { get; set; }
        public TrackCommand UploadAttachCommand { get; set; }
        public TrackCommand ItemSelectedCommand { get; set; }
        public TrackCommand SelectClearTappedCommand { get; set; }
        private ObservableCollection<BaseEntityAttachmentModel> _attachmentsList;
        private MediaOption _mediaOption;
        /// <summary>
        /// Copied from each model applied in UpdateClientSideAttachmentModel.
        /// </summary>
        protected AttachmentFileType _attachmentFileType;
        /// <summary>
        /// Stamped as EntityType on every attachment that UpdateAttachmentsList builds.
        /// </summary>
        protected AttachmentEntityType _entityType;
        private string _attachmentEntityCode;
        /// <summary>
        /// Decides in UploadAttachments whether items are sent as POD categories or as OTHER.
        /// </summary>
        private bool _isPodEnabled;
        private bool _showAttachOptions;
        private bool _isCancelVisible;
        private bool _isDeleteVisible;
        private bool _isBackVisible;
        private bool _isTitleVisible;
        private bool _isPodVisible;
        /// <summary>
        /// Gates selection in FlyoutItemSelected and removal in DeleteImage. Neither does anything
        /// while this is false.
        /// </summary>
        private bool _isDeleteModeEnabled;
        /// <summary>
        /// This will indicate whether Select or Clear label should show on screen
        /// </summary>
        private string _selectClearLabelText;
        private bool _isAddVisible;
        #endregion


        #region - Constructors -
        /// <summary>
        /// Each TrackCommand wraps one handler of this view model, so the page binds its buttons
        /// and list taps to these properties.
        /// </summary>
        public AttachmentsBaseViewModel()
        {
            ItemSelectedCommand = new TrackCommand(this, FlyoutItemSelected);
            SelectClearTappedCommand = new TrackCommand(this, OnSelectClearTapped);
            UploadAttachCommand = new TrackCommand(this, UploadAttachments);
            OnNavBarCancelClicked = new TrackCommand(this, OnCancelClicked);
            OnNavBarDeleteClicked = new TrackCommand(this, OnDeleteClicked);
            AddAttachmentsClicked = new TrackCommand(this, OnAddAttachmentClick);
        }
        #endregion

        #region - Properties -
        /// <summary>
        /// Medioa option to identify media option(camera,gallery ,file_explore)
        /// </summary>  
        public MediaOption MediaOption
        {
            get => _mediaOption;
            // Set from the applied model. OnAddAttachmentClick switches on it, so later additions
            // use the same source as the first pick.
            set => SetProperty(ref _mediaOption, value, nameof(MediaOption));
        }

        /// <summary>
        /// Indicates whether to show attach options or not.
        /// </summary>  
        public bool ShowAttachOptions
        {
            get => _showAttachOptions;
            set => SetProperty(ref _showAttachOptions, value, nameof(ShowAttachOptions));
        }

        /// <summary>
        /// ID of the attachment entity.
        /// </summary>  
        public string AttachmentEntityCode
        {
            get => _attachmentEntityCode;
            set => SetProperty(ref _attachmentEntityCode, value);
        }

        /// <summary>
        /// Indicates whether POD option should be enabled for attachments.
        /// </summary>  
        public bool IsPodEnabled
        {
            get => _isPodEnabled;
            // Set together with IsPodVisible in LoadAttachmentsPageData, and read in
            // UploadAttachments when categories are assigned.
            set => SetProperty(ref _isPodEnabled, value);
        }

        /// <summary>
        /// Set's the visibility of POD attachment category
        /// </summary>
        public bool IsPodVisible
        {
            get => _isPodVisible;
            set => SetProperty(ref _isPodVisible, value);
        }

        /// <summary>
        /// Indicates true if user is in edit mode
        /// </summary>
        public bool IsDeleteModeEnabled
        {
            get => _isDeleteModeEnabled;
            set => SetProperty(ref _isDeleteModeEnabled, value);
        }

        /// <summary>
        /// Holds whether Select or Clear label text to show on UI
        /// </summary>
        public string SelectClearLabelText
        {
            // The label doubles as the mode state. OnSelectClearTapped compares it with the
            // localized SELECT and CLEAR strings, so it must hold exactly one of them for a tap to
            // change the mode.
            get => _selectClearLabelText;
            set => SetProperty(ref _selectClearLabelText, value);
        }
        /// <summary>
        /// Indicates true if Delete option should be visible
        /// </summary>
        public bool IsDeleteVisible
        {
            get => _isDeleteVisible;
            set => SetProperty(ref _isDeleteVisible, value);
        }
        /// <summary>
        /// Indicates true if Cancel option should be visible
        /// </summary>
        public bool IsCancelVisible
        {
            get => _isCancelVisible;
            set => SetProperty(ref _isCancelVisible, value);
        }
        /// <summary>
        /// Indicates true if TransportApp title should be visible
        /// </summary>
        public bool IsTitleVisible
        {
            get => _isTitleVisible;
            set => SetProperty(ref _isTitleVisible, value);
        }
        /// <summary>
        ///  Indicates true if Back option should be visible
        /// </summary>
        public bool IsBackVisible
        {
            get => _isBackVisible;
            set => SetProperty(ref _isBackVisible, value);
        }

        /// <summary>
        ///  Indicates true if add option should be visible
        /// </summary>
        public bool IsAddVisible
        {
            get => _isAddVisible;
            set => SetProperty(ref _isAddVisible, value);
        }
        #endregion

        #region - Methods -

        /// <summary>
        /// Method which handles native button delete tap action
        /// </summary>
        protected void OnDeleteClicked()
        {
            DeleteImage();
        }

        /// <summary>
        /// Method which handles native button cancel tap action
        /// </summary>
        protected void OnCancelClicked()
        {
            CancelEditMode();
        }

        /// <summary>
        /// This method contains all the default attachment page Loading.
        /// </summary>
        protected void LoadAttachmentsPageData(ClientSideAttachmentModel clientAttachmentModel)
        {
            // Config.CanEditAttachments decides whether the add option is shown.
            IsAddVisible = Config.CanEditAttachments;

            // The switch runs on a nullable value, so a null model falls through to default and
            // POD is turned off.
            switch (clientAttachmentModel?.AttachmentEntityType)
            {
                case AttachmentEntityType.STOP:
                    // For stops, POD is on only when the current stop type is "Drop" or
                    // "PickDrop". A stop of type "Pick", or a null Config.CurrentStop, gives
                    // false.
                    IsPodVisible = IsPodEnabled = (Config.CurrentStop?.StopType == "Drop" || Config.CurrentStop?.StopType == "PickDrop");
                    break;
                case AttachmentEntityType.SHIPMENT:
                    // Shipments follow the same stop-type rule as stops.
                    IsPodVisible = IsPodEnabled = (Config.CurrentStop?.StopType == "Drop" || Config.CurrentStop?.StopType == "PickDrop");
                    break;
                default:
                    IsPodVisible = IsPodEnabled = false;
                    break;
            }

            // Fresh lists, so paths and file data picked on an earlier visit do not carry into
            // this load.
            Config.FilePaths = new List<string>();
            // The page opens outside delete mode, with Back and the title shown.
            SelectClearLabelText = TransportResource.Rx("SELECT");
            IsDeleteModeEnabled = false;
            IsTitleVisible = true;
            IsBackVisible = true;
            Config.FileDataList = new List<FileData>();
            // This call is not awaited. The flags above are set before the picker opens, and this
            // method returns once the picker first yields.
            GetMediaAttachamentAsync(clientAttachmentModel);
        }

        /// <summary>
        /// Picks from the source that Media names. A value outside the three cases does nothing.
        /// The empty model and path list are placeholders that each branch fills or replaces.
        /// </summary>
        protected async Task GetMediaAttachamentAsync(ClientSideAttachmentModel clientAttachmentModel)
        {
            ClientSideAttachmentModel model = new ClientSideAttachmentModel();
            List<string> fileSelectedPaths = new List<string>();
            switch (clientAttachmentModel.Media)
            {
                case MediaOption.CAMERA:
                    {
                        await GetImageFromCamera(fileSelectedPaths, model, clientAttachmentModel);
                    }
                    break;
                case MediaOption.GALLERY:
                    {
                        await GetImageFromGallery(fileSelectedPaths, model, clientAttachmentModel);
                    }
                    break;
                case MediaOption.FILE_EXPLORER:
                    {
                        await GetFileFromFileExplorer(fileSelectedPaths, model, clientAttachmentModel);
                    }
                    break;
            }
        }


        private async Task GetImageFromCamera(List<string> _filePathList, ClientSideAttachmentModel attachModel, ClientSideAttachmentModel clientAttachmentModel)
        {
            IsBusy = true;
            // A null or empty path means no photo was taken, so the page is popped.
            var filePath = await BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<IMediaHelperService>()?.TakePhotoAsync();
            if (!string.IsNullOrEmpty(filePath))
            {
                _filePathList.Add(filePath);
                // The model carries a one-element path list. Applying it makes that list the new
                // Config.FilePaths and reads the photo from disk.
                attachModel = PrepareAttachmentsModel(clientAttachmentModel.AttachmentEntityType, clientAttachmentModel.AttachmentEntityCode
                    , _filePathList, MediaOption.CAMERA, AttachmentFileType.Image);
                UpdateClientSideAttachmentModel(attachModel);
            }
            else
            {
                await App.navigationService.PopAsync();
            }
            IsBusy = false;
        }

        private async Task GetImageFromGallery(List<string> _filePathList, ClientSideAttachmentModel attachModel, ClientSideAttachmentModel clientAttachmentModel)
        {
            // On Android the picked paths are not returned by this await, so _filePathList stays
            // empty. UpdateAttachmentsList gets an empty list and Image type, finds no file data,
            // builds nothing, and leaves AttachmentList as it was.
            if (Xamarin.Forms.Device.RuntimePlatform == Device.Android)
            {
                await DependencyService.Get<TransApp.DependencyServices.IFilePicker>().PickMultipleImagesFromGallery();
                attachModel = PrepareAttachmentsModel(clientAttachmentModel.AttachmentEntityType, clientAttachmentModel.AttachmentEntityCode
                    , _filePathList, MediaOption.GALLERY, AttachmentFileType.Image);
            }
            else if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
            {
                // iOS picks one photo. An empty result pops the page.
                var filePath = await BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<IMediaHelperService>()?.PickPhotoAsync();
                if (!string.IsNullOrEmpty(filePath))
                {
                    _filePathList.Add(filePath);
                    attachModel = PrepareAttachmentsModel(clientAttachmentModel.AttachmentEntityType, clientAttachmentModel.AttachmentEntityCode
                        , _filePathList, MediaOption.GALLERY, AttachmentFileType.Image);
                }
                else
                {
                    await App.navigationService.PopAsync();
                }
            }
            else
            {
                // Other platforms only get an alert. attachModel is still the placeholder from
                // GetMediaAttachamentAsync.
                ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("This_Device_Not_Support_Feature"), TransportResource.Rx("Ok"));
            }
            // Runs on every branch. When no model was built, the placeholder model passed in is
            // applied as it is.
            UpdateClientSideAttachmentModel(attachModel);
        }

        /// <summary>
        /// Each successful pick is added to Config.FileDataList, and the list is rebuilt from all
        /// file data picked so far. A cancelled pick pops the page.
        /// </summary>
        protected async Task GetFileFromFileExplorer(List<string> filePathList, ClientSideAttachmentModel attachModel, ClientSideAttachmentModel clientAttachmentModel)
        {
            IsBusy = true;
            //To keep the selected files in persist.
            var fileData = await BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<IMediaHelperService>()?.PickFilesAsync();
            if (fileData != null)
            {
                // LoadAttachmentsPageData normally creates this list; it is created here if it is
                // absent.
                if (Config.FileDataList == null)
                {
                    Config.FileDataList = new List<FileData>();
                }

                // Contains uses FileData's Equals, so the same object is not added twice.
                if (!Config.FileDataList.Contains(fileData))
                {
                    Config.FileDataList.Add(fileData);
                }
                
                var type = GetAttachmentFileType(fileData.FileName);
                
                // The type of the file just picked is recorded on the model, and each file in the
                // accumulated FileDataList is labelled by its own extension. No path list is
                // passed, so Config.FilePaths becomes null.
                attachModel = PrepareAttachmentsModel(clientAttachmentModel.AttachmentEntityType, clientAttachmentModel.AttachmentEntityCode
                    , null, MediaOption.FILE_EXPLORER, type, Config.FileDataList);
                UpdateClientSideAttachmentModel(attachModel);

            }
            else
            {
                await App.navigationService.PopAsync();
            }
            // IsBusy is cleared on both the picked and the cancelled path.
            IsBusy = false;
        }

        /// <summary>
        /// /// This method is used to prepare media attachmnet object for AttachmentsPage.
        /// </summary>
        public ClientSideAttachmentModel PrepareAttachmentsModel(AttachmentEntityType attachmentEntityType, string attachmentEntityId
            , List<string> filePaths = null, MediaOption mediaOption = MediaOption.GALLERY, AttachmentFileType fileType = AttachmentFileType.Image, List<FileData> fileDataList = null)
        {
            // A plain copy of the arguments. Nothing is checked, and null lists pass through
            // unchanged.
            ClientSideAttachmentModel attachModel = new ClientSideAttachmentModel()
            {
                AttachmentEntityCode = attachmentEntityId,
                AttachmentFileType = fileType,
                FileData = fileDataList,
                FilePaths = filePaths,
                Media = mediaOption,
                AttachmentEntityType = attachmentEntityType
            };
            return attachModel;
        }

        /// <summary>
        /// Update all the member variabele which are defiend in class-level on the basis of ClientSideAttachmentModel.
        /// </summary>
        protected void UpdateClientSideAttachmentModel(ClientSideAttachmentModel mediaAttachmentModel)
        {
            // A null model changes nothing.
            if (mediaAttachmentModel != null)
            {
                // Config.FilePaths takes the model's list object itself. Later camera or gallery
                // additions append to this same list.
                Config.FilePaths = mediaAttachmentModel.FilePaths;
                MediaOption = mediaAttachmentModel.Media;
                _attachmentFileType = mediaAttachmentModel.AttachmentFileType;
                AttachmentEntityCode = mediaAttachmentModel.AttachmentEntityCode;
                _entityType = mediaAttachmentModel.AttachmentEntityType;
                // Rebuilds the displayed list from the paths just stored, or from the model's file
                // data when there are no paths or the type is not Image.
                UpdateAttachmentsList(Config.FilePaths, mediaAttachmentModel.AttachmentFileType, mediaAttachmentModel.FileData);
            }
        }
        /// <summary>
        /// This method is used to select and deslect attachments when in edit mode.
        /// </summary>
        public void FlyoutItemSelected(object obj)
        {
            // Taps outside delete mode are ignored.
            if (IsDeleteModeEnabled)
            {
                var clickedObject = obj as BaseEntityAttachmentModel;
                // Items are matched by FilePath. File-explorer items hold their file name there,
                // and if two items share a value only the first is toggled.
                var item = AttachmentList.Where(a => string.Equals(a.FilePath, clickedObject.FilePath)).FirstOrDefault();
                item.IsSelectedForDelete = !item.IsSelectedForDelete;
                if (AttachmentList != null)
                {
                    // The label and Delete button follow the selection count. With two items
                    // selected the label reads CLEAR and Delete shows; when both are toggled off
                    // it goes back to SELECT and Delete hides.
                    var selectedAttachments = AttachmentList.Where(x => x.IsSelectedForDelete).ToList();
                    if (selectedAttachments.Count > 0)
                    {
                        SelectClearLabelText = TransportResource.Rx("CLEAR");
                        IsDeleteVisible = true;
                    }
                    else
                    {
                        SelectClearLabelText = TransportResource.Rx("SELECT");
                        IsDeleteVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// SELECT enters delete mode and CLEAR leaves it. With any other label the mode stays as it
        /// is, but the screen flags and selections below are still reset.
        /// </summary>
        protected void OnSelectClearTapped()
        {
            if (string.Equals(SelectClearLabelText, TransportResource.Rx("SELECT")))
            {
                IsDeleteModeEnabled = true;
            }
            else if (string.Equals(SelectClearLabelText, TransportResource.Rx("CLEAR")))
            {
                IsDeleteVisible = false;
                SelectClearLabelText = TransportResource.Rx("SELECT");
                IsDeleteModeEnabled = false;
            }

            // Delete mode swaps Back and the title for Cancel, and hides the add tile on the last
            // item.
            if (IsDeleteModeEnabled)
            {
                IsBackVisible = false;
                IsCancelVisible = true;
                IsTitleVisible = false;
                if (AttachmentList != null && AttachmentList.Count > 0)
                {
                    AttachmentList[AttachmentList.Count - 1].IsAddAttachVisible = false;
                }
            }
            else
            {
                IsBackVisible = true;
                IsCancelVisible = false;
                IsTitleVisible = true;
                if (AttachmentList != null && AttachmentList.Count > 0)
                {
                    AttachmentList[AttachmentList.Count - 1].IsAddAttachVisible = true;
                }
            }

            // Selections are cleared in both directions, so delete mode always starts with nothing
            // marked and the label still reads SELECT.
            if (AttachmentList != null)
            {
                foreach (var item in AttachmentList)
                {
                    item.IsSelectedForDelete = false;
                }
            }
        }

        /// <summary>
        ///This method will be used to set all attachements to non selectable mode.
        /// </summary>
        public void CancelEditMode()
        {
            // Restores the same screen state as leaving delete mode through CLEAR, and also hides
            // Delete.
            IsBackVisible = true;
            IsCancelVisible = false;
            IsTitleVisible = true;
            IsDeleteVisible = false;
            IsDeleteModeEnabled = false;
            SelectClearLabelText = TransportResource.Rx("SELECT");
            if (AttachmentList != null)
            {
                // The add tile goes back onto the last item before all selections are cleared.
                AttachmentList[AttachmentList.Count - 1].IsAddAttachVisible = true;
                foreach (var item in AttachmentList)
                {
                    item.IsSelectedForDelete = false;
                }
            }
        }
        /// <summary>
        /// This method is used to delete marked attachment from list.
        /// </summary>
        public void DeleteImage()
        {
            // Any exception while deleting is shown as a generic failure alert.
            try
            {
                if (IsDeleteModeEnabled)
                {
                    if (AttachmentList != null && AttachmentList.Count > 0)
                    {
                        // Unselected items are kept in their original order. Selected ones are
                        // also dropped from the Config stores and from tempFileData.
                        var tempObs = new ObservableCollection<BaseEntityAttachmentModel>();
                        foreach (var item in AttachmentList)
                        {
                            if (item.IsSelectedForDelete)
                            {
                                DeleteFromConfigPath(item); //Remove marked attachment from config's attachment list.
                            }
                            else
                            {
                                tempObs.Add(item);  //Save only non-marked attachment's on configpath.
                            }
                        }
                        // Shows the survivors, or leaves the page when none remain.
                        PrepareFinalAttachmentsList(tempObs);
                    }
                }
            }
            catch
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                IsBusy = false;
            }
        }

        /// <summary>
        /// A non-empty list replaces AttachmentList with a new collection. Because DeleteImage
        /// calls this while delete mode is still on, the add tile stays hidden until CancelEditMode
        /// or OnSelectClearTapped restores it.
        /// </summary>
        private void PrepareFinalAttachmentsList(ObservableCollection<BaseEntityAttachmentModel> tempObs)
        {
            if (tempObs.Count > 0)
            {
                if (!IsDeleteModeEnabled)
                {
                    tempObs[tempObs.Count - 1].IsAddAttachVisible = true;
                }
                AttachmentList = new ObservableCollection<BaseEntityAttachmentModel>(tempObs);
            }
            else
            {
                // Deleting every item pops the page. The pop is not awaited.
                App.navigationService.PopAsync();
            }
        }

        private void DeleteFromConfigPath(BaseEntityAttachmentModel item)
        {
            // FileData picks are not path-based, so they are removed from Config.FileDataList and
            // from tempFileData by file name.
            if (Config.FilePaths != null && Config.FilePaths.Contains(item.FilePath))
            {
                // List.Remove drops only the first matching path.
                Config.FilePaths?.Remove(item.FilePath);
            }
            Config.FileDataList?.RemoveAll(f => f.FileName == item.FilePath);
            tempFileData.Remove(item.FilePath);
        }

        /// <summary>
        /// sender must be a List&lt;string&gt; of picked paths, or nothing is added. New paths are
        /// merged without duplicates: existing [a, b] plus incoming [b, c] gives [a, b, c]. Every
        /// path is then read again.
        /// </summary>
        public void OnFilesSelected(object sender, EventArgs e)
        {
            IsBusy = true;
            var paths = sender as List<string>;
            if (paths != null)
            {
                if (Config.FilePaths == null)
                {
                    Config.FilePaths = new List<string>();
                }
                foreach (var path in paths)
                {
                    if (!Config.FilePaths.Contains(path))
                    {
                        Config.FilePaths.Add(path);
                    }
                }
                // The default Image type sends every path through the disk-reading branch of
                // UpdateAttachmentsList.
                UpdateAttachmentsList(Config.FilePaths);
            }
            IsBusy = false;
        }

        public void OnGalleryCanceled(object sender, EventArgs e)
        {
            // A cancelled gallery pick leaves the page. The pop is not awaited.
            App.navigationService.PopAsync();
        }

        /// <summary>
        /// Builds a new AttachmentList from paths, reading each file from disk, when paths exist
        /// and the type is Image. Otherwise it builds the list from in-memory file data.
        /// </summary>
        public void UpdateAttachmentsList(List<string> files, AttachmentFileType attachmentFileType = AttachmentFileType.Image, List<FileData> fileDataList = null)
        {
            List<BaseEntityAttachmentModel> attachments = new List<BaseEntityAttachmentModel>();
            try
            {
                // Each file is read whole into memory. An unreadable path throws and ends in the
                // catch below.
                if (files != null && files.Count > 0 && attachmentFileType == AttachmentFileType.Image)
                {
                    foreach (var item in files)
                    {
                        attachments.Add(new BaseEntityAttachmentModel()
                        {
                            FilePath = item,
                            EntityCode = AttachmentEntityCode,
                            EntityType = _entityType,
                            File = System.IO.File.ReadAllBytes(item),
                            FileType = attachmentFileType,
                            IsSelectedForDelete = false,
                            UploadedDateTime = Utils.SendStandardDateTime(DateTime.Now)
                        });
                    }
                }
                else
                {
                    // Reached when there are no paths or the type is not Image. For example, a PDF
                    // from the file explorer comes here even if paths exist.
                    if (fileDataList != null && fileDataList.Count > 0)
                    {
                        foreach (var content in fileDataList)
                        {
                            // The indexer overwrites by name, so a later file with the same name
                            // replaces the earlier bytes. Entries with null or empty data are
                            // skipped.
                            tempFileData[content.FileName] = content.DataArray;
                            if (tempFileData[content.FileName] != null && tempFileData[content.FileName].Length > 0)
                            {
                                attachments.Add(new BaseEntityAttachmentModel()
                                {
                                    FilePath = content.FileName,
                                    EntityCode = AttachmentEntityCode,
                                    EntityType = _entityType,
                                    File = tempFileData[content.FileName],
                                    IsSelectedForDelete = false,
                                    FileType = GetAttachmentFileType(content.FileName)
                                });
                            }
                        }
                    }
                }

                // An empty result leaves the previous list on screen. Otherwise the last item gets
                // the add tile.
                if (attachments.Count > 0)
                {
                    attachments[attachments.Count - 1].IsAddAttachVisible = true;
                    AttachmentList = new ObservableCollection<BaseEntityAttachmentModel>(attachments);
                }
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and the displayed list stays as it was.
                GenericHelper.LogExceptionInAppCenter(ex);
            }
        }

        /// <summary>
        /// The extension is compared in lower case. Any other extension, ".txt" included, maps to
        /// Image.
        /// </summary>
        private static AttachmentFileType GetAttachmentFileType(string fileName)
        {
            // GetExtension keeps the dot. "Report.PDF" becomes ".pdf" and maps to PDFDocument, and
            // a name with no extension gives an empty string, which maps to Image.
            var fileExtension = Path.GetExtension(fileName)?.ToLowerInvariant();
            if (fileExtension == ".doc" || fileExtension == ".docx")
            {
                return AttachmentFileType.WordDocument;
            }
            if (fileExtension == ".pdf")
            {
                return AttachmentFileType.PDFDocument;
            }
            return AttachmentFileType.Image;
        }

        /// <summary>
        /// The list is always replaced as a whole, so SetProperty raises one change notification
        /// for the new collection.
        /// </summary>
        public ObservableCollection<BaseEntityAttachmentModel> AttachmentList
        {
            get => _attachmentsList;
            set
            {
                SetProperty(ref _attachmentsList, value, nameof(AttachmentList));
            }
        }
        #region - Upload Attachments-
        /// <summary>
        /// With an empty or null list it only shows a toast. Any exception shows the failure alert
        /// and clears IsBusy.
        /// </summary>
        protected async Task UploadAttachments()
        {
            try
            {
                if (AttachmentList != null && AttachmentList.Count > 0)
                {
                    foreach (var item in AttachmentList)
                    {

                        // An attachment is a POD (image or file) only when the current stop allowed
                        // POD.
                        item.Category = !IsPodEnabled ? AttachmentCategory.OTHER : item.IsAttachmentAnImage ? AttachmentCategory.POD_IMG : AttachmentCategory.POD_FILE;
                    }

                    // App.IsConnected chooses between a direct upload and local storage.
                    if (App.IsConnected)
                    {
                        await UploadEntityAttachments();
                    }
                    else
                    {
                        await SaveAttachmentsOffline();
                    }
                }
                else
                {
                    ShowToast(TransportResource.Rx("Add_Attachment_Alert"));
                }
            }
            catch
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                IsBusy = false;
            }
        }

        /// <summary>
        /// This is used to save Attachments in offline mode
        /// </summary>
        /// <returns></returns>
        private async Task SaveAttachmentsOffline()
        {
            // The user must confirm first. Declining saves nothing and keeps the page open.
            bool isConfirmed = await ShowYesOrNoAlert
                (TransportResource.Rx("Alert"), TransportResource.Rx("Offline_Attachment_Upload_Confirmation"), TransportResource.Rx("Proceed"), TransportResource.Rx("Cancel"));
            if (isConfirmed)
            {
                List<AttachmentsTable> attachments = GetOfflineAttachmentList();
                // A result above zero counts as success. Only then are the list and paths cleared
                // and the page popped.
                int result = await App.DbService.InsertBulkAsync(attachments);
                string message = TransportResource.Rx("Attachments_Saving_Offline_Fail");
                if (result > 0)
                {
                    AttachmentList = null;
                    Config.FilePaths = null;
                    await App.navigationService.PopAsync();
                    message = TransportResource.Rx("Attachments_Saved_Offline");
                }
                // Shows a success or failure toast whichever way the insert went.
                ShowToast(message);
            }
        }
        /// <summary>
        /// This method is used to upload PickUp Item Attachments.
        /// </summary>
        async Task UploadEntityAttachments()
        {
            // The service gets a copy of the list made by ToList.
            IsBusy = true;
            var result = await App.entityAttachmentService.UploadEntityAttachments(AttachmentList.ToList());
            // IsBusy is cleared on both outcomes. On success it is cleared before the page is
            // popped.
            if (result)
            {
                AttachmentList = null;
                Config.FilePaths = null;
                IsBusy = false;
                await App.navigationService.PopAsync();
                ShowToast(TransportResource.Rx("Attachments_Upload_Success"));
            }
            else
            {
                IsBusy = false;
                ShowToast(TransportResource.Rx("Attachments_Upload_Fail"));
            }
        }

        /// <summary>
        /// This method will provide AttachmentsTable list for offline upload
        /// </summary>
        /// <returns></returns>
        private List<AttachmentsTable> GetOfflineAttachmentList()
        {
            // Maps each attachment to a table row. UploadedDateTime is set to the time of saving,
            // not to the item's own time.
            List<AttachmentsTable> attachments = new List<AttachmentsTable>();
            foreach (var item in AttachmentList)
            {
                var offlineAttachment = new AttachmentsTable()
                {
                    Category = item.Category,
                    EntityCode = item.EntityCode,
                    EntityType = item.EntityType,
                    FileBytes = item.File,
                    FilePath = item.FilePath,
                    FileType = item.FileType,
                    UploadedDateTime = Utils.SendStandardDateTime(DateTime.Now)
                };
                attachments.Add(offlineAttachment);
            }

            return attachments;
        }
        #endregion

        /// <summary>
        /// Adds from the source chosen on first load. A MediaOption outside the three cases does
        /// nothing. IsBusy is set around each picker and cleared again on failure.
        /// </summary>
        public async Task OnAddAttachmentClick()
        {
            try
            {
                switch (MediaOption)
                {
                    case MediaOption.GALLERY:
                        IsBusy = true;
                        await AddAttachmentsFromGallery();
                        IsBusy = false;
                        break;
                    case MediaOption.CAMERA:
                        IsBusy = true;
                        await AddAttachmentsFromCamera();
                        IsBusy = false;
                        break;
                    case MediaOption.FILE_EXPLORER:
                        IsBusy = true;
                        await AddAttachmentsFromFileExplorer();
                        IsBusy = false;
                        break;
                }
            }
            catch
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                IsBusy = false;
            }
        }

        /// <summary>
        /// Like GetFileFromFileExplorer, but a cancelled pick keeps the page open and no model
        /// state is changed.
        /// </summary>
        private async Task AddAttachmentsFromFileExplorer()
        {
            //To keep the selected files in persist.

            var fileData = await BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<IMediaHelperService>()?.PickFilesAsync();
            if (fileData != null)
            {
                if (Config.FileDataList == null)
                {
                    Config.FileDataList = new List<FileData>();
                }

                if (!Config.FileDataList.Contains(fileData))
                {
                    Config.FileDataList.Add(fileData);
                }

                var type = GetAttachmentFileType(fileData.FileName);
                // Config.FilePaths is passed through. If the newest file maps to Image and paths
                // exist, the path branch is used; otherwise every picked file's data is rebuilt.
                UpdateAttachmentsList(Config.FilePaths, type, Config.FileDataList);
            }
        }

        private async Task AddAttachmentsFromGallery()
        {
            if (Xamarin.Forms.Device.RuntimePlatform == Device.Android)
            {
                // As on first load, Android results are not returned by this await.
                await DependencyService.Get<TransApp.DependencyServices.IFilePicker>().PickMultipleImagesFromGallery();
            }
            else
            {
                var filePath = await BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<IMediaHelperService>()?.PickPhotoAsync();
                if (!string.IsNullOrEmpty(filePath))
                {
                    // Appends to Config.FilePaths without the duplicate check that OnFilesSelected
                    // applies.
                    Config.FilePaths.Add(filePath);
                    UpdateAttachmentsList(Config.FilePaths);
                }
            }
        }

        private async Task AddAttachmentsFromCamera()
        {
            var result = await BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<IMediaHelperService>()?.TakePhotoAsync();
            string filePath = result;

            // A cancelled camera or a missing path list adds nothing, and the page stays open.
            if (Config.FilePaths != null && !string.IsNullOrEmpty(filePath))
            {
                Config.FilePaths.Add(filePath);
                UpdateAttachmentsList(Config.FilePaths);
            }
        }

        #region - Navigation
        /// <summary>
        /// This method is used to extract Navigation parameters and perform navigation realted functionalities.
        /// </summary>
        /// <param name="parameter"></param>
        public override void NavigatedTo(object parameter = null)
        {
            // A null parameter leaves the page as it is.
            base.NavigatedTo(parameter);

            if (parameter == null)
            {
                return;
            }
            else
            {
                // The parameter must be a Dictionary<string, object>, and the model is read from
                // its "AttachmentsModel" entry.
                Dictionary<string, object> param = parameter as Dictionary<string, object>;
                if (param.ContainsKey("AttachmentsModel"))
                {
                    // A value of another type becomes null here. LoadAttachmentsPageData then
                    // turns POD off and passes the null on to GetMediaAttachamentAsync.
                    ClientSideAttachmentModel attachmentModel = param["AttachmentsModel"] as ClientSideAttachmentModel;
                    LoadAttachmentsPageData(attachmentModel);       //Handled all the general Attachment loading functionality.
                }
            }
        }

        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            // Returning to this page runs NavigatedTo again with the stored parameter. If that
            // parameter holds the model, the page data and Config lists are reset and the picker
            // opens again.
            NavigatedTo(this.parameter);
        }
        #endregion

        #endregion
    }
}
