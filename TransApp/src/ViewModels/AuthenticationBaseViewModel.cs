using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Views.Pages;

namespace TransApp.ViewModels
{
    /// <summary>
    /// Shared part of the two ways a delivery is authenticated at the current stop: the
    /// receiver's signature or a code sent to the stop's contact. Both end on the stop summary.
    /// </summary>
    public class AuthenticationBaseViewModel : BaseViewModel
    {
        protected readonly IAuthenticationDataAccess _authenticationDataAccess;
        private readonly IOnDutyDataAccess _onDutyDataAccess;
        private readonly IGeneralEventDataAccess _generalEventDataAccess;
        private string _pageTitle;
        private string _signedByName;

        public AuthenticationBaseViewModel(IOnDutyDataAccess onDutyDataAccess, IGeneralEventDataAccess generalEventDataAccess)
        {
            _authenticationDataAccess = IocHelper.Resolve<IAuthenticationDataAccess>();
            _onDutyDataAccess = onDutyDataAccess;
            _generalEventDataAccess = generalEventDataAccess;
        }

        public string PageTitle { get => _pageTitle; set => SetProperty(ref _pageTitle, value); }

        /// <summary>
        /// The name the receiver gives next to the signature.
        /// </summary>
        public string SignedByName { get => _signedByName; set => SetProperty(ref _signedByName, value); }

        /// <summary>
        /// The signature image as the pad delivered it.
        /// </summary>
        public System.IO.Stream Image { get; set; }

        /// <summary>
        /// Asks the server to send a new code to the stop contact's e-mail and phone.
        /// </summary>
        protected async Task OnOtpButtonClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var contact = Config.OnDutyStop?.Contact;
            IsBusy = true;
            var response = await _authenticationDataAccess.GetOTP(contact?.Email, contact?.PrimaryPhoneNumber, App.UserPersonaData?.EntityCode);
            IsBusy = false;
            if (response?.IsSuccessStatusCode != true)
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
            }
        }

        /// <summary>
        /// Sends the stop-level POD update that the POD exception code page kept in
        /// Config.StopPodStatusModel for this page (queued when offline); it is cleared once sent.
        /// </summary>
        protected async Task SubmitStopPodStatus()
        {
            if (Config.StopPodStatusModel != null)
            {
                var response = App.IsConnected ? await _onDutyDataAccess.UpdatePodStatus(Config.StopPodStatusModel)
                    : await UpdateShipmentPODStatus_Offline(Config.StopPodStatusModel);
                if (response != null && response.IsSuccessStatusCode)
                {
                    Config.StopPodStatusModel = null;
                }
            }
        }

        /// <summary>
        /// After the signature is stored: records who signed on the assignment (online only),
        /// sends the kept stop-level POD update and returns to the stop summary.
        /// </summary>
        protected async Task OnSignatureSubmit()
        {
            if (App.IsConnected && !string.IsNullOrWhiteSpace(SignedByName))
            {
                await _generalEventDataAccess.CreateGeneralEvent(Config.OnDutyLoadOrTripId, Config.CurrentLoadType, "Signed by " + SignedByName.Trim());
            }
            await SubmitStopPodStatus();
            await NavigationHelper.PopToPageInStack(IocHelper.Resolve<StopProcessingSummaryPage>(), null);
        }

        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            PageTitle = Config.OnDutyPageTitle;
        }
    }
}
