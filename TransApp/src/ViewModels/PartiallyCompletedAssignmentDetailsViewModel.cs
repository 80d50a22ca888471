/*
 * Drives the details page for one partially completed load or trip. The constructor sets the page
 * titles, popups and commands, and any error there is logged. NavigatedTo resets the map tap count
 * and enables the partially completed assignment flags. When App.IsPartiallyCompletedWorkFlow is
 * set, it also checks pending tasks and refreshes the page. A refresh loads the load or trip
 * details on a background task, turns off dock and appointment settings on skipped stops, and
 * publishes the stops to both Config.StopsList and StopsList. Tapped stops are then looked up in
 * Config.StopsList and routed by DisplayStatus to one of four pages.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System.Threading.Tasks;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Views.Pages;
using System.Collections.Generic;
using System;
using System.Linq;
using TransApp.DataManager.Interfaces;
using TransApp.Model;

/// <summary>
/// This partially class will contain commands and methods specific for assignments in partial completed state
/// </summary>

namespace TransApp.ViewModels
{
    public partial class PartiallyCompletedAssignmentDetailsViewModel : TripDetailsBaseViewModel
    {
        #region Commands
        public TrackCommand RouteMapIconClicked { get; private set; }
        public TrackCommand ViewAllClicked { get; private set; }
        public TrackCommand RefreshTripDetailPage { get; private set; }
        public TrackCommand RefreshTripAttachmentsPage { get; private set; }
        public TrackCommand DeleteAttachments { get; private set; }
        public TrackCommand TripAttachments_SelectTapped { get; private set; }
        public TrackCommand ResetMapTapsCount { get; private set; }
        public TrackCommand CheckPendingTasks { get; private set; }
        public TrackCommand NavBarMoreIconClicked { get; private set; }
        #endregion

        #region Constructor
        public PartiallyCompletedAssignmentDetailsViewModel(IHomePageDataAccess _homePageDataAccess) : base(_homePageDataAccess)
        {
            // An exception stops the remaining setup steps, but it is only logged, so the view
            // model is still created.
            try
            {
                // A key for either Google Maps or Baidu Maps is enough for the map to be treated
                // as available.
                IsClientKeyAvailable = App.IsGoogleMapsKeyAvailable || App.IsBaiduMapsKeyAvailable;
                InitializeCommands();
                PageTitle = TransportResource.Rx("Home_PartiallyCompletedText");
                // Only a load type equal to "Load" gives the "Load" text; any other value,
                // including null, gives "Trip".
                var loadOrTripText = GenericHelper.AreEqual(Config.CurrentLoadType, "Load") ? TransportResource.Rx("Load") : TransportResource.Rx("Trip");
                DeclinePageTitle = TransportResource.Rx("TripDetail_Decline_Lower") + " " + loadOrTripText;
                AttachmentsPageTitle = TransportResource.Rx("Attachments") ?? string.Empty;
                SetAttachmentsPageTitle();
                ShowPopup = false;
                SetBarView();
                LoadMorePopup();
                GetBottomAttachmentsPopup();
            }
            catch (Exception ex)
            {
                _logWriter?.LogException(ex, null);
            }
        }
        #endregion

        #region Helpers

        private void GetPageDataAsync()
        {
            // Runs on a background task and is not awaited, so callers return before the data
            // arrives; an exception inside the task is logged there and clears the busy flag.
            Task.Run(async () =>
            {
                try
                {
                    var loadOrTrip = await GetLoadOrTripDetailsById();
                    // A null result, or one with both LoadID and TripID empty, does nothing, and
                    // IsBusy is never set.
                    if (loadOrTrip != null)
                    {
                        if (!string.IsNullOrEmpty(loadOrTrip.LoadID) || !string.IsNullOrEmpty(loadOrTrip.TripID))
                        {
                            IsBusy = true;
                            // The following lines read LoadOrTripDetails, not loadOrTrip, so they
                            // depend on the state left after this call.
                            GetPageData(loadOrTrip);
                            Disable_DockIcons_InSkipDelivery(LoadOrTripDetails?.Stops);
                            // Both targets get the same list reference. OnStopItemClicked searches
                            // Config.StopsList, so it sees the same stop objects the page shows,
                            // including the skipped-stop changes made above.
                            Config.StopsList = StopsList = LoadOrTripDetails.Stops;
                            await GetStopLocationCoOrdiantes();
                            IsBusy = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    _logWriter?.LogException(ex, null);
                }
            });
        }

        private void Disable_DockIcons_InSkipDelivery(List<Stop> stops)
        {
            // Skipped stops are changed only in the partially completed workflow. The status must
            // equal "Skipped" exactly, since the comparison is case-sensitive.
            if (App.IsPartiallyCompletedWorkFlow)
            {
                foreach (var stop in stops.Where(t => t.DisplayStatus == "Skipped"))
                {
                    stop.AppointmentRequired = false;
                    stop.DockCommitmentStatus = "Not_Applicable";
                }
            }
        }

        private void InitializeCommands()
        {
            RouteMapIconClicked = new TrackCommand(this, OnMapIconClicked);
            ViewAllClicked = new TrackCommand(this, OnViewAllClicked);
            RefreshTripDetailPage = new TrackCommand(this, RefreshTheTripDetailPage);
            RefreshTripAttachmentsPage = new TrackCommand(this, RefreshTheTripAttachmentsPage);
            DeleteAttachments = new TrackCommand(this, DeleteSelectedAttachments);
            TripAttachments_SelectTapped = new TrackCommand(this, OnSelectTapped);
            ResetMapTapsCount = new TrackCommand(this, ResetMapTapsCountToZero);
            CheckPendingTasks = new TrackCommand(this, CheckIfAnyTasksPending);
            NavBarMoreIconClicked = new TrackCommand(this, OnNavBarMoreIconClicked);
        }

        #endregion

        /// <summary>
        /// This is an Item tapped event that is handling TripItem Clicks.
        /// </summary>
        /// <param name="stopID">Id of the tapped stop</param>
        public async Task OnStopItemClicked(string stopID)
        {
            // A null or empty id does nothing.
            if (!string.IsNullOrEmpty(stopID))
            {
                // The id match is case-sensitive. If no stop matches, tappedStop is null and every
                // branch test below fails, so StopDetailsPage is pushed with a null "Stop".
                var tappedStop = Config.StopsList?.FirstOrDefault(x => x.StopID.Equals(stopID));

                // This branch in effect needs DisplayStatus to be exactly "Current" and the driver
                // to be on duty. A current stop while off duty falls through to StopDetailsPage.
                if (tappedStop?.DisplayStatus?.ToUpper() != "NOTAPPLICABLE" &&
                    !string.IsNullOrEmpty(tappedStop?.DisplayStatus) && App.IsDriverOnDuty
                    && tappedStop?.DisplayStatus == "Current")
                {
                    await NavigateToCurrentStopOnDutyPage();
                }
                else if (tappedStop?.DisplayStatus == "UpcomingStop" || tappedStop?.DisplayStatus == "Upcoming")
                {
                    await App.navigationService.PushAsync(IocHelper.Resolve<OnDutyMapPage>(), null);
                }
                else if (tappedStop?.PendingIconVisible == true && tappedStop?.DisplayStatus == "Pending")
                {
                    // The stop is recorded in Config before StopProcessingSummaryPage is resolved
                    // and pushed.
                    Config.CurrentStop = tappedStop;
                    await App.navigationService.PushAsync(IocHelper.Resolve<StopProcessingSummaryPage>(), null);
                }
                else
                {
                    var StopDetailsPage = IocHelper.Resolve<TransApp.Views.Pages.StopDetailsPage>();
                    var navigationParameters = new Dictionary<string, object> { { "Stop", tappedStop } };
                    await App.navigationService.PushAsync(StopDetailsPage, navigationParameters);
                }
            }
        }

        private void OnNavBarMoreIconClicked()
        {
            // ShowPopup starts false in the constructor; this opens the "more" popup.
            ShowPopup = true;
        }

        private void RefreshTheTripDetailPage()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            IsTripDetailPageRefreshing = true;
            GetPageDataAsync();
            IsTripDetailPageRefreshing = false;
        }

        #region Lifecycle

        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            ResetMapTapsCount.Execute(null);
            // The workflow check below reads App.IsPartiallyCompletedWorkFlow after this helper
            // has run.
            GenericHelper.EnableOrDisable_PartiallyCompletedAssignment_Flags(true);
            if (App.IsPartiallyCompletedWorkFlow)
            {
                CheckPendingTasks.Execute(null);
                RefreshTripDetailPage.Execute(null);
            }
        }

        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            // Returning to this page by a pop re-runs the whole NavigatedTo sequence with the
            // stored parameter, so the page data is fetched again.
            NavigatedTo(this.parameter);
        }

        #endregion
    }
}
