/*
 * Employee version of the load details screen. NavigatedTo reads the load or trip ID, trip status
 * and operational status from the navigation dictionary, sets up the kebab menu action and then
 * calls SetUpInfo. SetUpInfo picks the planned or execution data source and passes the fetched
 * model to HandlePageData. PopTo replays NavigatedTo with the stored parameter field, so returning
 * to the page fetches the details again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.ViewModels.Common;
using BrariNor.Xamarin.Core.DependencyInjection;
using Xamarin.Forms;

namespace TransApp.ViewModels.EmployeePersona
{
    public class EmployeeLoadDetailsViewModel :  CarrierAndEmployeeLoadDetailsBaseViewModel
    {        
        protected readonly IEmployeeDetailsDataAccess _empTripDetailsDataAccess;

        public EmployeeLoadDetailsViewModel()
        {           
            _empTripDetailsDataAccess = IocHelper.Resolve<IEmployeeDetailsDataAccess>();

        }

        #region Overrides

        public override async Task SetUpInfo(string loadOrTripId, string tripOperationalStatus)
        {
            SetUpPageData(loadOrTripId, tripOperationalStatus);

            // Only a value that GenericHelper.AreEqual matches to "Planned" reads planned details;
            // any other value, including null, reads execution details.
            if (GenericHelper.AreEqual(_acceptedOrTenderedTrip, "Planned"))
                CarrierDataModel = await _empTripDetailsDataAccess.GetPlannedLoadDetailsList(loadOrTripId);
            else
                CarrierDataModel = await _empTripDetailsDataAccess.GetExecutionLoadDetailsList(loadOrTripId);

            HandlePageData(CarrierDataModel, loadOrTripId);

        }

        /// <summary>
        /// This is async void, so exceptions after the await cannot reach the caller; the try/catch
        /// below logs them instead.
        /// </summary>
        public async override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);

            if (parameter == null)
                return;

            if (parameter is Dictionary<string, object> param)
            {
                try
                {
                    // A missing key leaves the earlier value of that property in place rather than
                    // clearing it.
                    if (param.ContainsKey("LoadOrTripID"))
                        LoadOrTripID = _passedLoadOrTripId = param["LoadOrTripID"] as string;                    

                    if (param.ContainsKey("AcceptedOrTenderedTrip"))
                        TripStatus = param["AcceptedOrTenderedTrip"] as string;

                    if (param.ContainsKey("OperationalStatus"))
                        LoadOperationalStatus = param["OperationalStatus"] as string;

                    // The action ignores a null or empty status and posts SetBottomPopupData to
                    // the main thread for any other status.
                    KebabInitAction = (operationalStatus) =>
                    {
                        if (!string.IsNullOrEmpty(operationalStatus))
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                SetBottomPopupData(operationalStatus);
                            });
                        }
                    };

                    await SetUpInfo(LoadOrTripID, LoadOperationalStatus);                
                }
                catch (Exception ex)
                {
                    _logWriter?.LogException(ex);
                }
            }
        }

        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            // Calling NavigatedTo with the stored parameter field reloads the load details when a
            // page above this one is popped.
            NavigatedTo(this.parameter);
        }
        #endregion
    }
}
