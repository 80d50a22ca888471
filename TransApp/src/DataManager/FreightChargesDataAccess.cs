/*
 * Fetches one load's freight charges as a TenderedModel, putting a '/' between the Config base URL
 * and the load id. Offline, it shows the alert and returns an empty TenderedModel, not null. There
 * is no try/catch, so request exceptions reach the caller.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Model.Carrier;

namespace TransApp.DataManager
{
    public class FreightChargesDataAccess : IFreightChargesDataAccess
    {

        public FreightChargesDataAccess(IAnalyticsFactory logWriter)
        {

        }

        public async Task<TenderedModel> GetFreightCharges(string loadId)
        {
            if (App.IsConnected)
            {
                return await App.APIManager.GetDataObjectFromAPI<TenderedModel>(Config.GetFreightCharges + "/" + loadId);
            }
            else
            {
                App.DisplayNotConnectedAlert();
                return new TenderedModel();
            }

        }
    }
}
