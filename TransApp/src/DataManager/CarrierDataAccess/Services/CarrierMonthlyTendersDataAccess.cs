/*
 * Fetches the carrier's assignments for one month from the API. It returns null when offline,
 * after showing the not-connected alert, and also when the request throws, after logging the
 * exception.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using TransApp.DataManager.CarrierDataAccess.Interface;
using TransApp.Model;

namespace TransApp.DataManager.CarrierDataAccess.Services
{
    public class CarrierMonthlyTendersDataAccess : ICarrierMonthlyTendersDataAccess
    {
        private readonly IAnalyticsFactory _logWriter;

        public CarrierMonthlyTendersDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        public async Task<ObservableCollection<Assignment>> GetOffersByMonth(string month, string year)
        {
            try
            {
                // The EntityCode is placed straight after Config.GetMonthlyTenders with no
                // separator. If UserPersonaData is null, the ?. yields null, which concatenates as
                // empty, so the path becomes base + "/" + month + "/" + year.
                if (App.IsConnected)
                    return await App.APIManager.GetDataObjectFromAPI<ObservableCollection<Assignment>>(Config.GetMonthlyTenders + App.UserPersonaData?.EntityCode + "/" + month + "/" + year);
                else
                    App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }
    }
}
