using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.HomePage;
using TransApp.Services.Interfaces;
using TransApp.Utility;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// Updates a stop's expected arrival: the new date and time and one of the server's reason
    /// codes, sent with the device's location. The stop comes as "Stop" or, from the on-duty map,
    /// as "UpcomingStopResponse".
    /// </summary>
    public class UpdateETABaseViewModel : BaseViewModel
    {
        private readonly IGeoLocationService _geoLocationService;
        private readonly ITripDetailDataAccess _tripDetailDataAccess;
        private string _stopId;
        private string _stopName;
        private DateTime _etaDate = DateTime.Today;
        private TimeSpan _etaTime = DateTime.Now.TimeOfDay;
        private ObservableCollection<UpdateEtaExceptionCodes> _updateEtaReasonCodes;
        private UpdateEtaExceptionCodes _selectedEtaReason;

        public UpdateETABaseViewModel(IOnDutyDataAccess onDutyDataAccess, IGeoLocationService geoLocationService)
        {
            _geoLocationService = geoLocationService;
            _tripDetailDataAccess = IocHelper.Resolve<ITripDetailDataAccess>();
            ETAConfirmCommand = new TrackCommand(this, OnConfirmClicked);
            ETACancelCommand = new TrackCommand(this, () => App.navigationService.PopAsync());
        }

        public TrackCommand ETAConfirmCommand { get; }
        public TrackCommand ETACancelCommand { get; }
        public string StopName { get => _stopName; set => SetProperty(ref _stopName, value); }
        public DateTime ETADate { get => _etaDate; set => SetProperty(ref _etaDate, value); }
        public TimeSpan ETATime { get => _etaTime; set => SetProperty(ref _etaTime, value); }
        public ObservableCollection<UpdateEtaExceptionCodes> UpdateETAReasonCodes { get => _updateEtaReasonCodes; set => SetProperty(ref _updateEtaReasonCodes, value); }

        /// <summary>
        /// The chosen reason shows a filled radio icon on the highlight colour, the others an empty one.
        /// </summary>
        public UpdateEtaExceptionCodes SelectedEtaReason
        {
            get => _selectedEtaReason;
            set
            {
                _selectedEtaReason = value;
                foreach (var reason in UpdateETAReasonCodes ?? new ObservableCollection<UpdateEtaExceptionCodes>())
                {
                    var selected = reason == value;
                    reason.BackgroundColor = GenericHelper.GetHexString((Color)Application.Current.Resources[selected ? "SkyBlueGradientColor" : "SurfaceColor"]);
                    reason.IconPath = selected ? ImageConstants.Radio_Filled : ImageConstants.Radio_Empty;
                    reason.OnPropertyChanged();
                }
                OnPropertyChanged();
            }
        }

        private async Task GetReasonCodes()
        {
            var codes = await _tripDetailDataAccess.GetUpdateETACodesList() ?? new List<UpdateEtaExceptionCodes>();
            UpdateETAReasonCodes = new ObservableCollection<UpdateEtaExceptionCodes>(codes.Select(c => new UpdateEtaExceptionCodes { Code = c.Code, Description = c.Description }));
            SelectedEtaReason = UpdateETAReasonCodes.FirstOrDefault();
        }

        /// <summary>
        /// The new arrival must lie in the future and have a reason.
        /// </summary>
        private async Task OnConfirmClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var newEta = ETADate.Date + ETATime;
            if (newEta <= DateTime.Now)
            {
                ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("DateTime_Error"), TransportResource.Rx("Ok"));
                return;
            }
            if (string.IsNullOrWhiteSpace(SelectedEtaReason?.Code))
            {
                ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Select_Valid_Reason"), TransportResource.Rx("Ok"));
                return;
            }
            IsBusy = true;
            var location = await _geoLocationService.GetCurrentLocation();
            var response = await _tripDetailDataAccess.UpdateStopETA(App.UserPersonaData?.EntityCode, _stopId, Utils.SendStandardDateTime(newEta), SelectedEtaReason.Code,
                Utils.SendStandardDateTime(DateTime.Now), location?.Latitude ?? 0, location?.Longitude ?? 0);
            IsBusy = false;
            if (response?.IsSuccessStatusCode != true)
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Update_ETA_Failed"), TransportResource.Rx("Ok"));
                return;
            }
            ShowAlert(TransportResource.Rx("Success"), TransportResource.Rx("Update_ETA_Success"), TransportResource.Rx("Ok"));
            await App.navigationService.PopAsync();
        }

        public override async void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            var param = parameter as Dictionary<string, object>;
            if (param != null && param.TryGetValue("Stop", out var value) && value is Stop stop)
            {
                _stopId = stop.StopID;
                StopName = stop.StopName;
            }
            else if (param != null && param.TryGetValue("UpcomingStopResponse", out value) && value is UpcomingStopResponse upcoming)
            {
                _stopId = upcoming.StopId;
                StopName = upcoming.StopName;
            }
            if (App.IsConnected)
            {
                await GetReasonCodes();
            }
        }
    }
}
