/*
 * Prepares the POD exception code screen on navigation: it reads the stop, shipment and
 * description from the parameter, loads the codes through the base class, then pre-selects the
 * first code if none is selected.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using TransApp.DataManager.Interfaces;
using TransApp.Model;
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels
{
    public class ShipmentPodExceptionCodeViewModel : ShipmentPODExceptionCodeBaseViewModel
    {
        public ShipmentPodExceptionCodeViewModel(IShipmentDetailsDataAccess shipmentDetailsDataAccess, IHomePageDataAccess homeDataAccess) : base(shipmentDetailsDataAccess, homeDataAccess)
        {
        }

        public async override void NavigatedTo(object parameter = null)
        {
            if (parameter == null)
                return;

            // A dictionary parameter must hold all three keys, since its indexer throws on a
            // missing one; any other non-null parameter skips straight to loading codes.
            if (parameter as Dictionary<string, object> is Dictionary<string, object> dict)
            {
                CurrentStop = dict["Stop"] as Stop;
                CurrentShipment = dict["Shipment"] as Shipment;
                PodDescription = dict["PodDescription"] as string;
            }
            await GetShipmentPodExceptionCodes();

            // Runs after the awaited load, so the first code gets the highlight colour and filled
            // radio icon only when nothing is already selected.
            if (SelectedException == null && PodExceptionCodes.Count > 0 && PodExceptionCodes[0] != null)
            {
                PodExceptionCodes[0].BackgroundColor = Helper.GenericHelper.GetHexString((Color)Application.Current.Resources["SkyBlueGradientColor"]);
                PodExceptionCodes[0].IconPath = Helper.ImageConstants.Radio_Filled;
                SelectedException = PodExceptionCodes[0];
            }

        }
    }
}
