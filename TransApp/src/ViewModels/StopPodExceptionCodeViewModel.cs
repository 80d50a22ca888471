/*
 * Lets the driver pick a stop-level POD exception code and submit it. NavigatedTo sets CurrentStop
 * from the "Stop" parameter or from Config, then loads the codes through the base class. Continue
 * needs a connection and a selected code. When delivery authentication is on, it stores the update
 * model in Config and opens AuthenticationPage; otherwise it posts UpdatePodStatus and routes by
 * the on-duty stop's type and the dock-in setting. Server parameters are read once in the
 * constructor.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.DataManager;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.OnDuty;
using TransApp.Model.UserProfile;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views.Pages;
using TransApp.Views.ViewComponents;
using System.Net.Http;

namespace TransApp.ViewModels
{
    public class StopPodExceptionCodeViewModel : StopPodExceptionCodeBaseViewModel
    {
        public TrackCommand PodContinuClickCmd { get; private set; }
        public TrackCommand NavBarMoreIconClicked { get; private set; }
        private View _popupView;

        /// <summary>
        /// Fixed at construction, so later changes to the server parameters are not seen by this
        /// instance.
        /// </summary>
        private readonly bool _isDockInOutEnabled;

        public StopPodExceptionCodeViewModel()
        {
            _stopDetailsDataAccess = IocHelper.Resolve<IStopDetailsDataAccess>();

            PodContinuClickCmd = new TrackCommand(this, OnStopPodContinueClicked);
            NavBarMoreIconClicked = new TrackCommand(this, OnNavBarMoreIconClicked);
            // Falls back to an empty ServerParameters so the reads below and in Continue do not
            // dereference a null persona.
            _serverParam = App.UserPersonaData?.ServerParameters ?? new ServerParameters();
            LoadMorePopupForPODExceptionPage();
            ShowPopup = false;
            // Dock-in is enabled only when INCLUDE_LOADING_UNLOADING_DETAILS matches "TRUE" and
            // the workflow is not exactly "QUICK_CONFIRM".
            _isDockInOutEnabled = GenericHelper.AreEqual(_serverParam.INCLUDE_LOADING_UNLOADING_DETAILS, "TRUE")
                        && _serverParam.STOP_CONFIRMATION_WORKFLOW != "QUICK_CONFIRM";
        }
        /// <summary>
        /// Builds the one-item popup that returns to the landing page and also exposes it through
        /// PopupView as a plain View.
        /// </summary>
        public void LoadMorePopupForPODExceptionPage()
        {
            PopUpList = new List<PopupListItem>();
            PopupListItem popupViewMyAssignmentsItem = new PopupListItem
            {
                IconResource = ImageConstants.MyTripsIcon,
                Name = TransportResource.Rx("My_Assignments"),
            };
            popupViewMyAssignmentsItem.Clicked += PageMyAssignmentsListItem_Clicked;
            PopUpList.Add(popupViewMyAssignmentsItem);

            Popup = new PopupFromBottom(this);
            Popup.CloseIconClicked += PageCloseIconClicked;

            PopupView = Popup;
        }
        /// <summary>
        /// Closes the popup before the navigation stack is cleared.
        /// </summary>
        private async void PageMyAssignmentsListItem_Clicked(object sender, System.EventArgs e)
        {
            ClosePopup();
            await NavigationHelper.RemoveAllPages_And_NavigateToLandingPage();
        }
        private void PageCloseIconClicked(object sender, System.EventArgs e)
        {
            ClosePopup();
        }

        private void OnNavBarMoreIconClicked()
        {
            ShowBottomPopup();
        }
        public void ClosePopup()
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
        }
        public void ShowBottomPopup()
        {
            if (!ShowPopup)
            {
                ShowPopup = true;
            }
        }
        public View PopupView
        {
            get => _popupView;
            set => SetProperty(ref _popupView, value, nameof(PopupView));
        }
        /// <summary>
        /// Connection is checked first, so when offline not even the missing-code message is shown.
        /// </summary>
        private async Task OnStopPodContinueClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            if (!string.IsNullOrEmpty(SelectedException?.Code))
            {
                UpdatePodStatusModel updatePodStatus = new UpdatePodStatusModel()
                {
                    EntityType = "Stop",
                    ShipmentsList = null,
                    StopID = CurrentStop?.StopID,
                    StopLevelExceptionCode = SelectedException?.Code,
                    UserID = App.UserPersonaData?.EntityCode,
                };

                // Any value other than exactly "NONE", including null, takes the authentication
                // route. There, no update is posted; the model is stored in
                // Config.StopPodStatusModel and the page is pushed without parameters.
                if (_serverParam.DLVY_AUTHENTICATION != "NONE")
                {
                    Config.StopPodStatusModel = updatePodStatus;
                    await App.navigationService.PushAsync(IocHelper.Resolve<AuthenticationPage>(), null);
                }
                else
                {
                    var response = await _onDutyDataAccess.UpdatePodStatus(updatePodStatus);
                    if (response != null && response.IsSuccessStatusCode)
                    {
                        // Routing uses Config.OnDutyStop rather than CurrentStop. A PickDrop stop
                        // goes on to dock-in or stop processing, and any other type goes to the
                        // processing summary.
                        if (Config.OnDutyStop?.StopType == "PickDrop")
                        {
                            if (_isDockInOutEnabled)
                                await App.navigationService.PushAsync(IocHelper.Resolve<StopDockInPage>(), null);
                            else
                            {
                                var pathProccessingStopPage = IocHelper.Resolve<ProcessingStopPage>();
                                var param = new Dictionary<string, object>
                                {
                                    { "Stop", Config.OnDutyStop }
                                };
                                await App.navigationService.PushAsync(pathProccessingStopPage, param);
                            }
                        }
                        else
                        {
                            await App.navigationService.PushAsync(IocHelper.Resolve<StopProcessingSummaryPage>(), null);
                        }
                    }
                    else
                    {
                        ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                    }
                }
            }
            else
            {
                ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("POD_Code_NotSelected"), TransportResource.Rx("Ok"));
            }
        }

        public override async void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);

            // A "Stop" entry in the parameter dictionary wins; if its value is not a Stop, the
            // cast leaves CurrentStop null.
            if (parameter is Dictionary<string, object> paramDic && paramDic.ContainsKey("Stop"))
            {
                CurrentStop = paramDic["Stop"] as Stop;
            }
            else
            {
                CurrentStop = Config.OnDutyStop ?? Config.CurrentStop;
            }

            // Codes are loaded after CurrentStop has been set.
            await GetPodExceptionCodes();
        }
    }
}
