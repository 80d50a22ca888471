/*
 * Lists the shipments of a stop. Selecting one opens a shipment detail page resolved from the
 * container through the base overload. NavigatedTo takes the stop from the "Stop" key, or from
 * Config.CurrentStop when the key is absent, and then runs the refresh command with that stop's
 * id.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System.Collections.Generic;
using System.Threading.Tasks;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views.Pages;

namespace TransApp.ViewModels
{
    public class ShipmentsViewModel : ShipmentsBaseViewModel
    {

        #region Properties

        private Stop _currentStop;
        public Stop CurrentStop { get { return _currentStop; } set { SetProperty(ref _currentStop, value); } }
        #endregion Properties

        #region Methods
        public ShipmentsViewModel()
        {
            ShipmentItemClicked = new TrackCommand<string>(this, OnShipmentItemClicked);
        }
        private async Task OnShipmentItemClicked(string ShipmentId)
        {
            ShipmentDetailsPage page = IocHelper.Resolve<ShipmentDetailsPage>();
            await OnShipmentItemClicked(ShipmentId, page);
        }

        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            var data = parameter as Dictionary<string, object>;
            if (data?.ContainsKey("Stop") == true)
            {
                CurrentStop = data["Stop"] as Stop;
            }
            else
            {
                CurrentStop = Config.CurrentStop;
            }
            // A null stop passes a null id to the refresh command.
            RefreshProcessingStopPage.Execute(CurrentStop?.StopID);
        }
        #endregion Methods
    }
}
