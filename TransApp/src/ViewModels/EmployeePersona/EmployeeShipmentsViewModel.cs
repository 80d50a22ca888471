/*
 * Employee shipments list that shows the entity ID view and opens the employee shipment details
 * page for a tapped shipment ID. When navigation passes a stop, it refreshes the list for that
 * stop's ID.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views.EmployeePersona;
using Xamarin.Forms;

namespace TransApp.ViewModels.EmployeePersona
{
   
    public class EmployeeShipmentsViewModel : ShipmentsBaseViewModel
    {
       
        public EmployeeShipmentsViewModel()
        {
            ShowEntityIdView = true;
            ShipmentItemClicked = new TrackCommand<string>(this, OnShipmentItemClicked);
        }

        private async Task OnShipmentItemClicked(string ShipmentId)
        {
            var intent = BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<EmployeeShipmentDetailsPage>();
            // This delegates to the base overload, passing the resolved employee details page as
            // the navigation target.
            await OnShipmentItemClicked(ShipmentId, intent);           
        }

        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            if (parameter == null)
                return;

            if (parameter is Dictionary<string, object> param)
            {
                // The refresh runs only when the dictionary has a "Stop" key, using that stop's
                // StopID.
                if (param.ContainsKey("Stop"))
                {
                    CurrentStop = param["Stop"] as Model.Stop;
                    IsBusy = true;
                    RefreshProcessingStopPage.Execute(CurrentStop.StopID);
                    IsBusy = false;
                }
            }
        }
    }
}
