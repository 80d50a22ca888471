using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.TripDetail;
using TransApp.Utility;
using Xamarin.Forms;

namespace TransApp.ViewModels
{
    /// <summary>
    /// The driver declines an offered load or trip with one of the server's reason codes. The
    /// details page hands over "LoadOrTripDetails", "DeclinePageTitle", "ShowEntityIdView" and
    /// "TotalDistance"; after the decline the driver is back on the home page.
    /// </summary>
    public class DeclineAssignmentViewModel : BaseViewModel
    {
        private readonly IHomePageDataAccess _homePageDataAccess;
        private Entity _loadOrTripDetails;
        private string _declinePageTitle;
        private bool _showEntityIdView;
        private string _totalDistance;
        private ObservableCollection<DeclineReasonCodes> _declineReasonCodes;
        private DeclineReasonCodes _selectedReason;

        public DeclineAssignmentViewModel(IHomePageDataAccess homePageDataAccess)
        {
            _homePageDataAccess = homePageDataAccess;
            SubmitButtonClicked = new TrackCommand(this, DeclineTheAssignment);
        }

        public TrackCommand SubmitButtonClicked { get; }
        public Entity LoadOrTripDetails { get => _loadOrTripDetails; set => SetProperty(ref _loadOrTripDetails, value); }
        public string DeclinePageTitle { get => _declinePageTitle; set => SetProperty(ref _declinePageTitle, value); }
        public bool ShowEntityIdView { get => _showEntityIdView; set => SetProperty(ref _showEntityIdView, value); }
        public string TotalDistance { get => _totalDistance; set => SetProperty(ref _totalDistance, value); }
        public ObservableCollection<DeclineReasonCodes> DeclineReasonCodes { get => _declineReasonCodes; set => SetProperty(ref _declineReasonCodes, value); }

        /// <summary>
        /// The chosen reason shows a filled radio icon on the highlight colour, the others an empty one.
        /// </summary>
        public DeclineReasonCodes SelectedReason
        {
            get => _selectedReason;
            set
            {
                _selectedReason = value;
                foreach (var item in DeclineReasonCodes ?? new ObservableCollection<DeclineReasonCodes>())
                {
                    var selected = item == value;
                    item.BackgroundColor = GenericHelper.GetHexString((Color)Application.Current.Resources[selected ? "SkyBlueGradientColor" : "SurfaceColor"]);
                    item.IconPath = selected ? ImageConstants.Radio_Filled : ImageConstants.Radio_Empty;
                    item.OnPropertyChanged();
                }
                OnPropertyChanged();
            }
        }

        private async Task GetDeclineReasonCodes()
        {
            var codes = await _homePageDataAccess.GetDeclinedCodesList() ?? new List<DeclineReasonCodes>();
            DeclineReasonCodes = new ObservableCollection<DeclineReasonCodes>(codes.Select((code, i) =>
                new DeclineReasonCodes { Code = code.Code, Description = code.Description, AIDDescription = $"AID_Description_{i}" }));
            SelectedReason = DeclineReasonCodes.FirstOrDefault();
        }

        private async Task DeclineTheAssignment()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            if (SelectedReason == null || LoadOrTripDetails == null)
            {
                ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Select_Valid_Reason"), TransportResource.Rx("Ok"));
                return;
            }
            var entityId = !string.IsNullOrEmpty(LoadOrTripDetails.LoadID) ? LoadOrTripDetails.LoadID : LoadOrTripDetails.TripID;
            var entityType = !string.IsNullOrEmpty(LoadOrTripDetails.LoadID) ? "Load" : "Trip";
            IsBusy = true;
            var response = await _homePageDataAccess.DeclineOfferedLoads(entityId, App.UserPersonaData?.EntityCode, entityType, SelectedReason.Code);
            IsBusy = false;
            if (response?.IsSuccessStatusCode != true)
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Failed_to_decline"), TransportResource.Rx("Ok"));
                return;
            }
            Config.OfferedAssignments?.RemoveAll(a => a.Entity?.LoadID == LoadOrTripDetails.LoadID && a.Entity?.TripID == LoadOrTripDetails.TripID);
            App.IsOfferedTabSelected = true;
            await NavigationHelper.RemoveAllPages_And_NavigateToLandingPage();
        }

        public override async void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            if (parameter is Dictionary<string, object> param)
            {
                LoadOrTripDetails = param.TryGetValue("LoadOrTripDetails", out var details) ? details as Entity : null;
                DeclinePageTitle = param.TryGetValue("DeclinePageTitle", out var title) ? title as string : null;
                ShowEntityIdView = param.TryGetValue("ShowEntityIdView", out var show) && show is bool visible && visible;
                TotalDistance = param.TryGetValue("TotalDistance", out var distance) ? distance as string : null;
            }
            if (App.IsConnected)
            {
                await GetDeclineReasonCodes();
            }
        }
    }
}
