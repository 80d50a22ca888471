/*
 * Loads carrier load details for a load or trip id that arrives through navigation. NavigatedTo
 * reads the id, detail type and operational status from a dictionary parameter and stores the id
 * and status. It then installs a kebab-menu callback and calls SetUpInfo, which picks the tendered
 * or accepted data-access call and hands the result to the base class. PopTo replays NavigatedTo
 * with the stored parameter, so returning to this page reloads its data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.DataManager.InterfacesTripDetails;
using TransApp.Helper;
using TransApp.Model.TripDetail;
using TransApp.ViewModels.Common;
using Xamarin.Forms;

namespace TransApp.ViewModels.CarrierPersona
{
    public class CarrierLoadDetailsViewModel : CarrierAndEmployeeLoadDetailsBaseViewModel
    {
        /// <summary>
        /// Resolved from the IoC container in the constructor and not passed in by callers.
        /// </summary>
        protected readonly ICarrierTripDetailsDataAccess _carrierTripDetailsDataAccess;

        public CarrierLoadDetailsViewModel() : base()
        {
            _carrierTripDetailsDataAccess = IocHelper.Resolve<ICarrierTripDetailsDataAccess>();
        }

        /// <summary>
        /// The branch reads the _acceptedOrTenderedTrip field rather than a parameter, after
        /// SetUpPageData has run. Any value other than TENDERED fetches accepted details.
        /// </summary>
        public async override Task SetUpInfo(string loadOrTripId, string tripOperationalStatus)
        {
            SetUpPageData(loadOrTripId, tripOperationalStatus);

            if (GenericHelper.AreEqual(_acceptedOrTenderedTrip, Constants.TENDERED))
            {
                CarrierDataModel = await _carrierTripDetailsDataAccess.GetTenderedLoadDetailsList(loadOrTripId);
            }
            else
            {
                CarrierDataModel = await _carrierTripDetailsDataAccess.GetAcceptedLoadDetailsList(loadOrTripId);
            }
            HandlePageData(CarrierDataModel, loadOrTripId);
        }

        public async override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);

            if (parameter == null)
            {
                return;
            }
            var param = parameter as Dictionary<string, object>;
            // All three keys must be present; if any is missing, nothing is loaded.
            if (param.ContainsKey(Constants.ENTITYID) && param.ContainsKey(Constants.DETAILTYPE) && param.ContainsKey("Operational_Status"))
            {
                LoadOrTripID = _passedLoadOrTripId = param[Constants.ENTITYID] as string;
                var acceptedOrTenderedTrip = param[Constants.DETAILTYPE];
                _operationalStatus = param["Operational_Status"] as string;
                // Null or empty statuses are ignored. Otherwise the bottom popup data is set on
                // the main thread.
                KebabInitAction = operationalStatus1 =>
                {
                    if (!string.IsNullOrEmpty(operationalStatus1))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            SetBottomPopupData(operationalStatus1);
                        });
                    }
                };
                await SetUpInfo(_passedLoadOrTripId, _operationalStatus);
            }
        }

        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            // Re-runs navigation with the parameter held by the base class, so the details reload
            // after a page above this one is popped.
            NavigatedTo(this.parameter);
        }
    }
}
