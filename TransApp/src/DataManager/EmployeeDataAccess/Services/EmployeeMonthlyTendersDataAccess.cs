/*
 * Fetches the employee's assignments for one month from the API. It returns null after the
 * not-connected alert when offline, or after logging when the call throws.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using TransApp.DataManager.EmployeeDataAccess.Interface;
using TransApp.Model;

namespace TransApp.DataManager.EmployeeDataAccess.Services
{
    public class EmployeeMonthlyTendersDataAccess : IEmployeeMonthlyTendersDataAccess
    {
        private readonly IAnalyticsFactory _logWriter;

        public EmployeeMonthlyTendersDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        public async Task<ObservableCollection<Assignment>> GetOffersByMonth(string month, string year)
        {
            try
            {
                // No entity code is added here: month and year follow
                // Config.GetEmployeeMonthlyTenders directly, joined by a slash. For example, month
                // "M" and year "Y" give base + "M/Y".
                if (App.IsConnected)
                    return await App.APIManager.GetDataObjectFromAPI<ObservableCollection<Assignment>>(Config.GetEmployeeMonthlyTenders + month + "/" + year);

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
