/*
 * Carrier shipments list view model. It shows the entity id view and opens
 * CarrierShipmentDetailsPage for a clicked shipment through the base handler. When navigation
 * passes a stop, it refreshes the list for that stop.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Utility;
using TransApp.Views.CarrierPersona;
using Xamarin.Forms;
using BrariNor.Xamarin.Core.DependencyInjection;
using System.Threading.Tasks;
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.CarrierPersona
{
    public class CarrierShipmentsViewModel : ShipmentsBaseViewModel
    {
        #region Constructor
        public CarrierShipmentsViewModel()
            : base()
        {
            ShowEntityIdView = true;
            ShipmentItemClicked = new TrackCommand<string>(this, OnShipmentItemClicked);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Resolves the carrier-specific details page and delegates to the base overload that takes
        /// the page to push.
        /// </summary>
        async Task OnShipmentItemClicked(string ShipmentId)
        {
            var carrierShipmentDetailsPage = IocHelper.Resolve<CarrierShipmentDetailsPage>();
            await OnShipmentItemClicked(ShipmentId, carrierShipmentDetailsPage);
        }

        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            if (parameter == null)
            {
                return;
            }
            var param = parameter as Dictionary<string, object>;
            // A non-dictionary parameter, or one without STOP, is ignored.
            if (param != null && param.ContainsKey(Constants.STOP))
            {
                CurrentStop = param[Constants.STOP] as Stop;
                // IsBusy brackets only the Execute call. Execute returns without being awaited, so
                // the flag clears as soon as it returns.
                IsBusy = true;
                RefreshProcessingStopPage.Execute(CurrentStop.StopID);
                IsBusy = false;
            }
        }
        #endregion
    }
}
