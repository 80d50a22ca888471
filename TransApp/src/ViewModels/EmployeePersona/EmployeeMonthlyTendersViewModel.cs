/*
 * Employee month-by-month tenders list. The constructor fills the base page data and a sorted year
 * list, and GetMonthlyTenders loads the offers for a chosen month and year. Tapping an assignment
 * writes it into shared Config fields (CurrentLoadOrTrip, CurrentLoadType, CurrentLoadOrTripId,
 * CarrierTripDetailType). Only after that does it push the employee load or trip details page,
 * with a parameter dictionary that page's NavigatedTo reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.DataManager.EmployeeDataAccess.Interface;
using TransApp.Localization;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views.EmployeePersona;
using Xamarin.Forms;

namespace TransApp.ViewModels.EmployeePersona
{
    public class EmployeeMonthlyTendersViewModel : MonthlyTendersBaseViewModel
    {
        /// <summary>
        /// Both constants are passed unchanged to the base GetYears overload.
        /// </summary>
        private const int juneMonthIndex = 6;
        private const int yearDifference = 5;
        

        private readonly IEmployeeMonthlyTendersDataAccess _employeeMonthlyDataAccess;
    

        public EmployeeMonthlyTendersViewModel(IEmployeeMonthlyTendersDataAccess employeeMonthlyDataAccess, BrariNor.Xamarin.Core.Analytics.IAnalyticsFactory _logWriter)
        {
            _employeeMonthlyDataAccess = employeeMonthlyDataAccess;

            GetPageData();

            LoadTapped = new TrackCommand<Model.Assignment>(this, OnLoadTapped);
        }

        private void GetPageData()
        {
            GetBasePageData();
            // Years are sorted ascending by Value, whatever order the base returns them in.
            YearsList = GetYears().OrderBy(t => t.Value).ToList();
        }

        private async Task OnLoadTapped(Model.Assignment assignment)
        {
            try
            {
                // When offline, a tap shows an alert and leaves Config untouched.
                if (!App.IsConnected)
                {
                    App.DisplayNotConnectedAlert();
                    return;
                }

                // This sets Config.CurrentLoadType from the assignment's EntityType, and that
                // value decides the branch below.
                AssignDataToGlobalVariables(assignment);



                // Any EntityType that AreEqual does not match to "Load", including null, takes the
                // trip branch.
                if (Helper.GenericHelper.AreEqual(Config.CurrentLoadType, "Load"))
                {
                    Config.CurrentLoadType = "Load";
                    // This overwrites the ID chosen in AssignDataToGlobalVariables with LoadID,
                    // even when LoadID is empty.
                    Config.CurrentLoadOrTripId = assignment?.Entity?.LoadID;
                    Config.CarrierTripDetailType = assignment?.Entity?.CurrentOperationalStatus;
                   

                    var intent = IocHelper.Resolve<EmployeeLoadDetailsPage>();
                    // The keys match the ones EmployeeLoadDetailsViewModel.NavigatedTo reads; both
                    // status keys carry CurrentOperationalStatus.
                    var navParam = new Dictionary<string, object>
                    {
                        { "LoadOrTripID", assignment?.Entity?.LoadID }, 
                        {"AcceptedOrTenderedTrip",  assignment.Entity?.CurrentOperationalStatus},
                        { "OperationalStatus",  assignment.Entity.CurrentOperationalStatus}
                    };

                    await App.navigationService.PushAsync(intent, navParam);
                }
                else
                {
                    Config.CurrentLoadType = "Trip";
                    Config.CurrentLoadOrTripId = assignment?.Entity?.TripID;
                    Config.CarrierTripDetailType = assignment?.Entity?.CurrentOperationalStatus;
                   
                    

                    var intent = IocHelper.Resolve<EmployeeTripDetailsPage>();
                    var navParam = new Dictionary<string, object>
                    {
                        { "LoadOrTripID", assignment?.Entity?.TripID },
                        { "AcceptedOrTenderedTrip",  assignment.Entity?.CurrentOperationalStatus},
                        {  "OperationalStatus", assignment.Entity.CurrentOperationalStatus}
                    };

                    await App.navigationService.PushAsync(intent, navParam);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the navigation push, is logged and not
                // rethrown.
                _logWriter.LogException(ex);
            }
           
        }

        private void AssignDataToGlobalVariables(Model.Assignment assignment)
        {
            Config.CurrentLoadOrTrip = assignment?.Entity;
            Config.CurrentLoadType = assignment?.EntityType;
            // A non-empty LoadID always wins; for example, LoadID "" with TripID "T1" gives "T1".
            Config.CurrentLoadOrTripId = string.IsNullOrEmpty(assignment?.Entity?.LoadID) ? assignment?.Entity?.TripID : assignment?.Entity?.LoadID;
        }
        

        public List<TransApp.Model.Year> GetYears()
        {
            return GetYears(juneMonthIndex, yearDifference);
        }

       

        //Get new offers
        public async override Task GetMonthlyTenders(string _monthKey, string _yearValue)
        {
            // The year goes through Utils before the server call, while the month key is passed
            // unchanged.
            _yearValue = Utils.GetAppropriateYear_ForServerAPI(_yearValue);
            MonthlyTenderedAssignments = await _employeeMonthlyDataAccess.GetOffersByMonth(_monthKey, _yearValue);
            SetAutomationIdsAndFields();
        }
    }
}
