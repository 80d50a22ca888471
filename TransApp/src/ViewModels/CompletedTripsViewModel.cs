using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.DataManager.Interfaces;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Utility;
using TransApp.Views.Pages;

namespace TransApp.ViewModels
{
    /// <summary>
    /// The driver's delivered loads and trips of a picked month; a card opens the completed
    /// assignment's details, where attachments may still be added.
    /// </summary>
    public class CompletedTripsViewModel : BaseViewModel
    {
        private static readonly string[] MonthKeys = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
        private const int YearsBack = 2;

        private readonly IHomePageDataAccess _homePageDataAccess;
        private Month _selectedMonth;
        private Year _selectedYear;
        private ObservableCollection<Assignment> _deliveredAssignments;
        private string _deliveredCount;
        private bool _notDeliveredMsgVisible;
        private bool _isListRefreshing;

        public CompletedTripsViewModel(IHomePageDataAccess homePageDataAccess)
        {
            _homePageDataAccess = homePageDataAccess;
            MonthsList = MonthKeys.Select((key, i) => new Month { Key = i + 1, Value = TransportResource.Rx(key + "_Month") }).ToList();
            YearsList = Enumerable.Range(DateTime.Now.Year - YearsBack, YearsBack + 1).Select(y => new Year { Value = y.ToString() }).ToList();
            SelectedMonth = MonthsList[DateTime.Now.Month - 1];
            SelectedYear = YearsList.Last();
            CurrentMonth = Utils.GetCurrentMonth_BasedOnLocale(DateTime.Now, MonthsList);
            CurrentYear = DateTime.Now.Year.ToString();
            LoadsTripsRefreshed = new TrackCommand(this, GetDeliveredLoads);
            CompletedLoadTappedCommand = new TrackCommand<string>(this, OnCompletedLoadTapped);
        }

        public TrackCommand LoadsTripsRefreshed { get; }
        public TrackCommand<string> CompletedLoadTappedCommand { get; }
        public List<Month> MonthsList { get; }
        public List<Year> YearsList { get; }
        public string CurrentMonth { get; }
        public string CurrentYear { get; }
        public Month SelectedMonth { get => _selectedMonth; set => SetProperty(ref _selectedMonth, value); }
        public Year SelectedYear { get => _selectedYear; set => SetProperty(ref _selectedYear, value); }
        public ObservableCollection<Assignment> DeliveredAssignments { get => _deliveredAssignments; set => SetProperty(ref _deliveredAssignments, value); }
        public string DeliveredCount { get => _deliveredCount; set => SetProperty(ref _deliveredCount, value); }
        public bool NotDeliveredMsgVisible { get => _notDeliveredMsgVisible; set => SetProperty(ref _notDeliveredMsgVisible, value); }
        public bool IsListRefreshing { get => _isListRefreshing; set => SetProperty(ref _isListRefreshing, value); }

        private async Task GetDeliveredLoads()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsListRefreshing = true;
            var year = Utils.GetAppropriateYear_ForServerAPI(SelectedYear?.Value ?? CurrentYear);
            var loads = await _homePageDataAccess.GetDeliveredLoads(App.UserPersonaData?.EntityCode, (SelectedMonth?.Key ?? DateTime.Now.Month).ToString(), year);
            DeliveredAssignments = new ObservableCollection<Assignment>(loads?.Assignments ?? new List<Assignment>());
            DeliveredCount = DeliveredAssignments.Count.ToString();
            NotDeliveredMsgVisible = DeliveredAssignments.Count == 0;
            IsListRefreshing = false;
        }

        /// <summary>
        /// The card hands over its load id text; its assignment opens as a completed load or trip.
        /// </summary>
        private async Task OnCompletedLoadTapped(string loadIdText)
        {
            var entity = DeliveredAssignments?.FirstOrDefault(a => a.Entity?.LoadIDText == loadIdText)?.Entity;
            if (entity == null || !App.IsConnected)
            {
                return;
            }
            var isLoad = !string.IsNullOrEmpty(entity.LoadID);
            Config.CurrentLoadType = isLoad ? "Load" : "Trip";
            Config.CurrentLoadOrTripId = isLoad ? entity.LoadID : entity.TripID;
            Config.CurrentLoadStatus = "Completed";
            Config.LoadOrTripDetailPageTitle = TransportResource.Rx(isLoad ? "TripDetail_CompletedLoad_PageTitle" : "TripDetail_CompletedTrip_PageTitle");
            Config.CanEditAttachments = true;
            await App.navigationService.PushAsync(IocHelper.Resolve<TripDetailPage>());
        }

        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            LoadsTripsRefreshed.Execute(null);
        }
    }
}
