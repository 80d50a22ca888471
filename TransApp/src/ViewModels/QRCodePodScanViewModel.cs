/*
 * Backs the screen shown after a proof-of-delivery QR scan. NavigatedTo takes the reference
 * number, entity id, entity type, stop id and processing stop model from a navigation dictionary
 * and builds a bottom attachment sheet for that entity. ShowAttachOptions controls whether the
 * sheet is shown: the attach command sets it to true and the sheet's close event sets it back to
 * false. Scan more pushes a new scan page for the same stop. Complete pops back to a page that
 * depends on the user type. BottomAttachmentsView stays null until NavigatedTo receives a complete
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Services.Interfaces;
using TransApp.Utility;
using TransApp.Views.CarrierPersona;
using TransApp.Views.EmployeePersona;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;

namespace TransApp.ViewModels
{
    public class QRCodePodScanViewModel : BaseViewModel
    {
        private readonly IHomePageDataAccess _homeDataAccess;
        private readonly IStopDetailsDataAccess _stopDetailsDataAccess;

        public QRCodePodScanViewModel(IHomePageDataAccess homePageDataAccess, IStopDetailsDataAccess stopDetailsDataAccess)
        {
            _homeDataAccess = homePageDataAccess;
            _stopDetailsDataAccess = stopDetailsDataAccess;
            // The attach command opens the sheet, and what is attached from it is a proof of
            // delivery; closing it happens through the sheet's close event.
            AttachClickCommand = new TrackCommand(this, () =>
            {
                // Sets an app-wide flag before the sheet opens, so the flag is already set while
                // the attach options are visible.
                App.IsPODVisibleAndEnabledExplicitly = true;
                ShowAttachOptions = true;
            });
            CompleteCmd = new TrackCommand(this, OnCompleteClicked);
            ScanMoreCmd = new TrackCommand(this, OnScanMoreClicked);
        }

        #region Fields
        private bool _showAttachOptions;
        private string _refernceNumber;
        private AttachmentEntityType _entityType;
        private string _entityId;
        private string _stopId;
        private ProcessingStopModel _model;
        /// <summary>
        /// Holds the sheet built by GetBottomAttachmentsPopup. It is replaced with a new instance
        /// each time NavigatedTo accepts a full parameter set.
        /// </summary>
        private BottomAttachOptionsView _bottomAttachmentsView;
        #endregion Fields

        #region Properties
        public TrackCommand AttachClickCommand { get; private set; }
        public TrackCommand ScanMoreCmd { get; private set; }
        public TrackCommand CompleteCmd { get; private set; }
        public bool ShowAttachOptions
        {
            get
            {
                return this._showAttachOptions;
            }
            set
            {
                SetProperty(ref _showAttachOptions, value);
            }
        }
        public string ReferenceNumber
        {
            get
            {
                return this._refernceNumber;
            }
            set
            {
                SetProperty(ref _refernceNumber, value);
            }
        }
        public AttachmentEntityType EntityType
        {
            get
            {
                return this._entityType;
            }
            set
            {
                SetProperty(ref _entityType, value);
            }
        }
        public string EntityId
        {
            get
            {
                return this._entityId;
            }
            set
            {
                SetProperty(ref _entityId, value);
            }
        }
        public string StopId
        {
            get
            {
                return this._stopId;
            }
            set
            {
                SetProperty(ref _stopId, value);
            }
        }
        /// <summary>
        /// Passed on unchanged to the scan page in OnScanMoreClicked, together with this view model
        /// and StopId.
        /// </summary>
        public ProcessingStopModel Model
        {
            get
            {
                return this._model;
            }
            set
            {
                SetProperty(ref _model, value);
            }
        }
        public BottomAttachOptionsView BottomAttachmentsView
        {
            get
            {
                return this._bottomAttachmentsView;
            }
            set
            {
                SetProperty(ref _bottomAttachmentsView, value);
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Builds a new scan page through the static factory and pushes it, so further scans stay
        /// tied to the current processing stop model and stop id.
        /// </summary>
        private async Task OnScanMoreClicked()
        {
            var QrscanPage = Views.CustomControls.CustomQRScanPage.QRScanPage(Model, this, StopId);
            await App.navigationService.PushAsync(QrscanPage);
        }
        /// <summary>
        /// Drivers pop a single page. Carriers and employees pop back to their proof-processing
        /// page, which is resolved from the container. Any other user type leaves navigation
        /// unchanged.
        /// </summary>
        private async Task OnCompleteClicked()
        {
            if (Config.UserType == UserType.Driver)
            {
                await App.navigationService.PopAsync();
            }
            else if (Config.UserType == UserType.Carrier)
            {
                await NavigationHelper.PopToPageInStack(IocHelper.Resolve<CarrierProofProcessingPage>());
            }
            else if (Config.UserType == UserType.Employee)
            {
                await NavigationHelper.PopToPageInStack(IocHelper.Resolve<EmployeeProofProcessingPage>());
            }
        }
        /// <summary>
        /// With a null parameter only the base call runs and earlier values stay in place. Values
        /// are copied only when all five keys are present, so a dictionary missing any key (or a
        /// non-dictionary parameter) changes nothing. The sender must use the key spelled
        /// "RefernceNumber". The EntityType value is unboxed with a direct cast, so any value other
        /// than an AttachmentEntityType throws, while a wrong-typed model becomes null through
        /// "as".
        /// </summary>
        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            if (parameter == null)
            {
                return;
            }

            var data = parameter as Dictionary<string, object>;
            if (data?.ContainsKey("RefernceNumber") == true && data?.ContainsKey("EntityId") == true && data?.ContainsKey("StopId") == true && data?.ContainsKey("EntityType") == true && data?.ContainsKey("ProcessingStopModel") == true)
            {
                ReferenceNumber = data["RefernceNumber"]?.ToString();
                EntityId = data["EntityId"]?.ToString();
                EntityType = (AttachmentEntityType)data["EntityType"];
                StopId = data["StopId"]?.ToString();
                Model = data["ProcessingStopModel"] as ProcessingStopModel;
                // The sheet is rebuilt on each navigation, so attachments use the current entity
                // type and id.
                GetBottomAttachmentsPopup(EntityType, EntityId);
            }
        }
        /// <summary>
        /// The parameters share names with the properties and hide them inside this method. The
        /// close handler is subscribed on each new sheet instance.
        /// </summary>
        private void GetBottomAttachmentsPopup(AttachmentEntityType EntityType, string EntityId)
        {
            BottomAttachmentsView = new BottomAttachOptionsView(EntityType, EntityId);
            BottomAttachmentsView.CloseIconClicked += BottomAttachOptionsView_CloseIconClicked;
        }

        /// <summary>
        /// Only hides the sheet. The instance is kept and shown again by the attach command.
        /// </summary>
        private void BottomAttachOptionsView_CloseIconClicked(object sender, EventArgs e)
        {
            ShowAttachOptions = false;
        }
        #endregion Methods
    }
}
