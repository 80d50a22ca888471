/*
 * Lets a team driver hand active duty to the other driver. The command checks connectivity, asks
 * for confirmation naming the other driver, and passes the active and inactive driver codes from
 * RelatedDrivers, with the device location, to SwapDutyOfDrivers. That method checks the incoming
 * driver's on-duty state and sends the swap. On success it refreshes the driver list, sets
 * IsDriverStatusChanged and shows a success alert. A false result from that alert rebuilds the
 * navigation stack and opens the on-duty map. RelatedDrivers is filled from the "RelatedDrivers"
 * navigation parameter.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System.Threading.Tasks;
using TransApp.DataManager.Interfaces;
using System;
using System.Collections.Generic;
using TransApp.Model.OnDuty;
using TransApp.Model;
using TransApp.Utility;
using System.Linq;
using TransApp.Localization;
using TransApp.Services.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;
using TransApp.Views.Pages;

namespace TransApp.ViewModels
{
    public class OnDutyTeamDriversViewModel : OnDutyBaseViewModel
    {
        protected readonly IGeoLocationService _locationService;

        public TrackCommand SwapDriverClicked { get; private set; }

        private string _driverCode;

        public string DriverCode
        {
            get { return _driverCode; }
            set { SetProperty(ref _driverCode, value); }
        }

        public OnDutyTeamDriversViewModel(IOnDutyDataAccess onDutyDataAccess) : base(onDutyDataAccess)
        {
            // Resolved from the container here, not passed in through the constructor.
            _locationService = IocHelper.Resolve<IGeoLocationService>();
            // Starts as the signed-in user's entity code.
            DriverCode = App.UserPersonaData?.EntityCode;
            SwapDriverClicked = new TrackCommand(this, OnSwapDriverButtonClicked);
        }

        private async Task OnSwapDriverButtonClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            try
            {
                // The prompt names the first driver whose name differs from the user's. The swap
                // below instead picks drivers by their isActive flag, so the named and swapped
                // drivers are chosen separately.
                var passiveDriver = RelatedDrivers?.Where(d => d.driverName != App.UserPersonaData?.Name).FirstOrDefault()?.driverName;
                if (await ShowYesOrNoAlert(TransportResource.Rx("OnDuty_SwapDriver"), TransportResource.Rx("OnDuty_SureToSwap") + " " + passiveDriver + "?", TransportResource.Rx("Confirm"), TransportResource.Rx("Cancel")))
                {
                    IsBusy = true;
                    var activeDriver = RelatedDrivers?.Where(d => d.isActive).FirstOrDefault()?.driverCD;
                    // passiveDriver is reused: from here on it holds the inactive driver's code,
                    // not a name.
                    passiveDriver = RelatedDrivers?.Where(d => !d.isActive).FirstOrDefault()?.driverCD;
                    var currentLocation = await _locationService.GetCurrentLocation();
                    await SwapDutyOfDrivers(activeDriver, passiveDriver, currentLocation);
                }
                else
                {
                    // Cancelling marks the driver status as unchanged.
                    IsDriverStatusChanged = false;
                }
            }
            catch (Exception ex)
            {
                // Failures from the location lookup or the swap are logged, busy is cleared and a
                // generic alert is shown.
                _logWriter?.LogException(ex);
                if (IsBusy) IsBusy = false;
                ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
            }
        }

        public async Task SwapDutyOfDrivers(string activeDriver, string passiveDriver, Location currentLocation)
        {
            // The incoming driver's details are fetched by driver code before any swap is sent.
            var driverInfo = await _onDutyPageDataAccess.GetOnDutyEntityDetails(passiveDriver);
            // The swap is sent only when the incoming driver has an on-duty load and no current
            // stop. Otherwise the busy state is cleared and an error alert is shown.
            if (driverInfo != null && driverInfo.HasOnDutyLoad && !driverInfo.HasCurrentStop)
            {
                RelatedDriverApiResponse response = await _onDutyPageDataAccess.SwapDrivers(activeDriver, passiveDriver, currentLocation);
                // The driver list is refreshed only when the server message equals the configured
                // success text. Otherwise an error alert is shown instead of the success alert.
                if (response != null && response.message == Config.DriverSwapSuccess)
                {
                    await GetRelatedDrivers();
                    IsDriverStatusChanged = true;
                }
                else
                {
                    IsBusy = false;
                    ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                    return;
                }
                IsBusy = false;
                // Busy is cleared before this alert. Only a false result resets the navigation
                // stack.
                var continueToOnDuty = await App.displayService.ShowOkAlert(TransportResource.Rx("Success"), TransportResource.Rx("SwapSuccess_Message"), null, TransportResource.Rx("Ok"));
                if (!continueToOnDuty)
                {
                    await RemoveAllPages_And_NavigateToOnDutyPage();
                }
            }
            else
            {
                IsBusy = false;
                ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
            }
        }

        public static async Task RemoveAllPages_And_NavigateToOnDutyPage()
        {
            // Inserting TeamDriversPage before the first page makes it the new root.
            // PopToRootAsync then leaves it alone on the stack, and the map is pushed on top of
            // it.
            var driverDetailPage = IocHelper.Resolve<TeamDriversPage>();
            var onDutyPage = IocHelper.Resolve<OnDutyMapPage>();

            App.Navigation.Navigation.InsertPageBefore(driverDetailPage, App.Navigation.Navigation.NavigationStack[0]);
            await App.navigationService.PopToRootAsync(false);
            await App.navigationService.PushAsync(onDutyPage);
        }

        public override void NavigatedTo(object parameter = default)
        {
            base.NavigatedTo(parameter);
            if (parameter == null)
                return;
            var navigationParameter = parameter as Dictionary<string, object>;
            if (navigationParameter != null)
            {
                if (navigationParameter != null && navigationParameter.ContainsKey("RelatedDrivers"))
                {
                    // A value of another type leaves RelatedDrivers null.
                    RelatedDrivers = navigationParameter["RelatedDrivers"] as List<AllDrivers>;
                }
            }
        }

        public override void PopTo(object parameter = default)
        {
            // Runs the base handling first, then replays the stored parameter to reload
            // RelatedDrivers.
            base.PopTo(parameter);
            NavigatedTo(this.parameter);
        }
    }
}
