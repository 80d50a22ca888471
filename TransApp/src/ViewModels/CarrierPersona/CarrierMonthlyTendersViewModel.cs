/*
 * Lists a carrier's tenders for a chosen month and opens the details page for a tapped load or
 * trip. The constructor fills the base page data and a year list sorted by value, then wires
 * LoadTapped. OnLoadTapped records the selected entity, its id, its type and its
 * tendered-or-accepted state in Config. It then pushes either the load or the trip details page,
 * with a parameter dictionary whose keys depend on the page. GetMonthlyTenders adjusts the year
 * for the server API, fetches that month's offers and then sets automation ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.DataManager.CarrierDataAccess.Interface;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views.CarrierPersona;
using Xamarin.Forms;

namespace TransApp.ViewModels.CarrierPersona
{
    public class CarrierMonthlyTendersViewModel : MonthlyTendersBaseViewModel
    {
        /// <summary>
        /// Injected through the constructor and used only by GetMonthlyTenders.
        /// </summary>
        readonly ICarrierMonthlyTendersDataAccess _carrierMonthlyDataAccess;
        /// <summary>
        /// Both constants are only passed to the base GetYears(int, int) overload, which decides
        /// how they shape the year list.
        /// </summary>
        const int juneMonthIndex = 6;
        const int yearDifference = 2;

        public CarrierMonthlyTendersViewModel(ICarrierMonthlyTendersDataAccess carrierMonthlyTendersDataAccess, IAnalyticsFactory _logWriter) : base()
        {
            _carrierMonthlyDataAccess = carrierMonthlyTendersDataAccess;
            GetPageData();
            LoadTapped = new TrackCommand<Assignment>(this, OnLoadTapped);
        }

        private void GetPageData()
        {
            GetBasePageData();
            // Sorted ascending by Value, whatever order the base returns.
            YearsList = GetYears().OrderBy(t => t.Value).ToList();
        }

        async Task OnLoadTapped(Assignment selectedTenderLoadDetails)
        {
            // When offline, shows an alert and returns without touching Config or navigating.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            try
            {
                // Uses LoadID when it is non-empty and TripID otherwise. For example, LoadID ""
                // and TripID "T1" gives "T1".
                string loadOrTripId = !String.IsNullOrEmpty(selectedTenderLoadDetails?.Entity?.LoadID) ? selectedTenderLoadDetails?.Entity.LoadID :
                            selectedTenderLoadDetails?.Entity.TripID;
                // Set before the null check below, so a null selection leaves CurrentLoadOrTrip
                // null.
                Config.CurrentLoadOrTrip = selectedTenderLoadDetails?.Entity;
                string entityType = selectedTenderLoadDetails?.EntityType;
                if (selectedTenderLoadDetails != null)
                {
                    // Any entity type other than LOAD is handled as a trip.
                    if (GenericHelper.AreEqual(entityType, Constants.LOAD))
                    {
                        Config.CurrentLoadType = Constants.LOAD;
                        Config.CurrentLoadOrTripId = loadOrTripId;
                        // If Entity is null, CarrierTripDetailType keeps its previous value. Any
                        // status other than TENDERED maps to "Accepted".
                        if (selectedTenderLoadDetails.Entity != null)
                            if (selectedTenderLoadDetails.Entity.CurrentOperationalStatus.Equals(Constants.TENDERED))
                            {
                                Config.CarrierTripDetailType = Constants.TENDERED;
                            }
                            else
                            {
                                Config.CarrierTripDetailType = "Accepted";
                            }
                        var carrierLoadDetailsPage = IocHelper.Resolve<CarrierLoadDetailsPage>();
                        // These three keys are the ones CarrierLoadDetailsViewModel.NavigatedTo
                        // requires. If any one is missing, that page loads nothing.
                        var carrierLoadParameter = new Dictionary<string, object> {
                                { Constants.ENTITYID, loadOrTripId },
                                { Constants.DETAILTYPE, Config.CarrierTripDetailType },
                                { "Operational_Status", selectedTenderLoadDetails?.Entity?.CurrentOperationalStatus }};
                        await App.navigationService.PushAsync(carrierLoadDetailsPage, carrierLoadParameter);
                    }
                    else
                    {
                        Config.CurrentLoadType = Constants.TRIP;
                        Config.CurrentLoadOrTripId = loadOrTripId;
                        if (selectedTenderLoadDetails.Entity != null)
                            if (selectedTenderLoadDetails.Entity.CurrentOperationalStatus.Equals(Constants.TENDERED))
                            {
                                Config.CarrierTripDetailType = Constants.TENDERED;
                            }
                            else
                            {
                                Config.CarrierTripDetailType = "Accepted";
                            }
                        var carrierTripDetailsPage = IocHelper.Resolve<CarrierTripDetailsPage>();
                        // The trip page uses different keys: LOADORTRIPID, ACCEPTEDTENDEREDTRIP
                        // and OPERATIONALSTATUS.
                        var carrierTripParameter = new Dictionary<string, object>
                        {
                            { Constants.LOADORTRIPID, loadOrTripId },
                              { Constants.ACCEPTEDTENDEREDTRIP, Config.CarrierTripDetailType },
                              { Constants.OPERATIONALSTATUS, selectedTenderLoadDetails?.Entity?.CurrentOperationalStatus }};
                        await App.navigationService.PushAsync(carrierTripDetailsPage, carrierTripParameter);
                    }
                }
            }
            catch (Exception fxe)
            {
                // Exceptions are logged and not rethrown, so the user stays on this page.
                GenericHelper.LogExceptionInAppCenter(fxe);
            }
        }
        /// <summary>
        /// Fixes the base overload's arguments to the class constants.
        /// </summary>
        public List<Year> GetYears()
        {
            return GetYears(juneMonthIndex, yearDifference);
        }

        public async override Task GetMonthlyTenders(string _monthKey, string _yearValue)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // The year is rewritten by Utils before the request; the mapping itself lives there.
            _yearValue = Utils.GetAppropriateYear_ForServerAPI(_yearValue);
            MonthlyTenderedAssignments = await _carrierMonthlyDataAccess.GetOffersByMonth(_monthKey, _yearValue);
            // Runs after MonthlyTenderedAssignments is replaced, so it works on the newly fetched
            // list.
            SetAutomationIdsAndFields();
        }
    }
}
