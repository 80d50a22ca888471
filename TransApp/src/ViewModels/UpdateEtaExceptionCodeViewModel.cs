/*
 * Runs a screen where the user picks a reason code for changing a stop's ETA and submits it.
 * NavigatedTo receives the stop ID and new date-time, then loads reason codes from the trip data
 * access and preselects the first one. Reading SelectedEtaReason restyles every code so that only
 * the selected one looks chosen. Confirm sends the chosen code with the device location and a
 * timestamp, and on success leaves both this page and the one beneath it. Both commands first
 * check connectivity.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Services.Interfaces;
using TransApp.Utility;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TransApp.ViewModels
{
    public class UpdateEtaExceptionCodeViewModel : BaseViewModel
    {
        private readonly ITripDetailDataAccess _tripDetailsPageDataAccess;

        private string _stopId;
        private string _updatedDateTime;
        private ObservableCollection<UpdateEtaExceptionCodes> _updateEtaReasonCodes;
        /// <summary>
        /// Writing this field directly raises no PropertyChanged, unlike the property setter.
        /// </summary>
        internal UpdateEtaExceptionCodes _selectedEtaReason;

        public UpdateEtaExceptionCodeViewModel(ITripDetailDataAccess tripDetailsPageDataAccess)
        {
            _tripDetailsPageDataAccess = tripDetailsPageDataAccess;

            ETACancelCommand = new TrackCommand(this, OnCancelClicked, null);
            ETAConfirmCommand = new TrackCommand(this, OnConfirmClicked, null);
        }

        public TrackCommand ETACancelCommand { get; private set; }
        public TrackCommand ETAConfirmCommand { get; private set; }
        public string StopID
        {
            get => _stopId;
            set => SetProperty(ref _stopId, value);
        }
        public string UpdatedDateTime
        {
            get => _updatedDateTime;
            set => SetProperty(ref _updatedDateTime, value);
        }
        public ObservableCollection<UpdateEtaExceptionCodes> UpdateETAReasonCodes
        {
            get => _updateEtaReasonCodes;
            set => SetProperty(ref _updateEtaReasonCodes, value);
        }
        public UpdateEtaExceptionCodes SelectedEtaReason
        {
            get
            {
                // Styling happens on every read, so each binding refresh repaints all items. Items
                // are matched through Equals. With a null selection nothing is repainted, and
                // items keep their last styling.
                if (_selectedEtaReason != null)
                {
                    foreach (var _updateEta in UpdateETAReasonCodes)
                    {
                        _updateEta.BackgroundColor = _selectedEtaReason.Equals(_updateEta) == true ? GenericHelper.GetHexString(((Color)Application.Current.Resources["SkyBlueGradientColor"])) : GenericHelper.GetHexString(((Color)Application.Current.Resources["SurfaceColor"]));
                        _updateEta.IconPath = _selectedEtaReason.Equals(_updateEta) == true ? ImageConstants.Radio_Filled : ImageConstants.Radio_Empty;
                        _updateEta.OnPropertyChanged();
                    }
                }
                return _selectedEtaReason;
            }
            set
            {
                if (_selectedEtaReason != value)
                {
                    _selectedEtaReason = value;
                }
                // Raised even when the value is unchanged, so bindings read the getter again and
                // repaint.
                OnPropertyChanged(nameof(SelectedEtaReason));
            }
        }

        public async Task GetUpdateETAReasonCodes()
        {
            IsBusy = true;
            List<UpdateEtaExceptionCodes> declineCodeList = await _tripDetailsPageDataAccess.GetUpdateETACodesList();
            // Busy is cleared once the fetch returns, before the list is built on the UI thread.
            IsBusy = false;
            if (declineCodeList != null)
            {
                // The bound collection is replaced and filled on the main thread. Each item is
                // copied with only Description and Code, so the items start without the colour and
                // icon set by the getter.
                Device.BeginInvokeOnMainThread(() =>
                {
                    UpdateETAReasonCodes = new ObservableCollection<UpdateEtaExceptionCodes>();

                    foreach (var item in declineCodeList)
                    {
                        UpdateETAReasonCodes.Add(new UpdateEtaExceptionCodes() { Description = item.Description, Code = item.Code });
                    }
                    // Assigning the first item raises PropertyChanged, so the getter runs and
                    // highlights it. An empty list gives null, and nothing is highlighted.
                    SelectedEtaReason = UpdateETAReasonCodes.FirstOrDefault();
                });
            }
        }

        private async Task OnCancelClicked()
        {
            if (App.IsConnected)
            {
                // Clears the selection before leaving, so no reason stays chosen.
                SelectedEtaReason = null;
                await App.navigationService.PopAsync();
            }
            else
            {
                App.DisplayNotConnectedAlert();
            }
        }

        private async Task OnConfirmClicked()
        {
            if (App.IsConnected)
            {
                IsBusy = true;
                // A reason with a blank code counts as no selection and produces the validation
                // alert.
                if (SelectedEtaReason != null && !string.IsNullOrWhiteSpace(SelectedEtaReason.Code))
                {

                    Location location = await IocHelper.Resolve<IGeoLocationService>()?.GetCurrentLocation();
                    // Stays at 0, 0 when no location is returned, and those zeros are sent as-is.
                    double _latitude = 0;
                    double _longitude = 0;
                    if (location != null)
                    {
                        _latitude = location.Latitude;
                        _longitude = location.Longitude;
                    }

                    // The request carries the stop, the new ETA, the reason code, the current time
                    // and the coordinates. EntityCode is null when no persona data is loaded.
                    var response = await _tripDetailsPageDataAccess.UpdateStopETA(App.UserPersonaData?.EntityCode, StopID, UpdatedDateTime, SelectedEtaReason.Code, Utils.SendStandardDateTime(DateTime.Now), _latitude, _longitude);
                    if (response != null && response.IsSuccessStatusCode)
                    {
                        ShowAlert(TransportResource.Rx("Success"), TransportResource.Rx("Update_ETA_Success"), TransportResource.Rx("Ok"));
                        // NavigationStack[Count - 2] is the page directly beneath this one. For a
                        // stack [A, B, C] with C on top, B is removed and the pop then returns to
                        // A.
                        Application.Current.MainPage.Navigation.RemovePage(Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2]);
                        await App.navigationService.PopAsync();
                    }
                    else
                    {
                        ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Update_ETA_Failed"), TransportResource.Rx("Ok"));
                    }
                }
                else
                {
                    ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Select_Valid_Reason"), TransportResource.Rx("Ok"));
                }
                // Cleared after the success, failure and validation branches alike.
                IsBusy = false;
            }
            else
            {
                App.DisplayNotConnectedAlert();
            }
        }

        /// <summary>
        /// async void, so the code load runs without the navigation caller awaiting it.
        /// </summary>
        public override async void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            if (parameter != null)
            {
                Dictionary<string, object> par = parameter as Dictionary<string, object>;
                if (par != null && par != null)
                {
                    // Both keys are required. If either is missing, StopID and UpdatedDateTime
                    // keep their earlier values.
                    if (par.ContainsKey("StopID") && par.ContainsKey("UpdatedDateTime"))
                    {
                        StopID = par["StopID"].ToString();
                        UpdatedDateTime = par["UpdatedDateTime"].ToString();
                    }
                }
                // Codes load for any non-null parameter, even one that is not a dictionary.
                await GetUpdateETAReasonCodes();
            }
        }
    }
}
