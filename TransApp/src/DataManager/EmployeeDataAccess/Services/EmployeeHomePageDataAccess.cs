/*
 * Loads paged employee assignment lists, both execution and planned, from the API through
 * App.APIManager. Both public methods check App.IsConnected first and show the not-connected alert
 * when offline. They log any exception through the injected IAnalyticsFactory. In either case they
 * return null, so callers must handle null.
 */
using System;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using TransApp.DataManager.EmployeeDataAccess.Interface;
using TransApp.Model.Employee;

namespace TransApp.DataManager.EmployeeDataAccess.Services
{
    public class EmployeeHomePageDataAccess : IEmployeeHomePageDataAccess
    {
        private readonly IAnalyticsFactory _logWriter;

        public EmployeeHomePageDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        public async Task<EmployeeLoadsModel> GetExecutionAssignments(string EmployeeCode, int pageIndex)
        {
            try
            {
                if (App.IsConnected)
                {

                    // Builds base/code/page/size: EmployeeCode "E7", pageIndex 2 and App.PageSize
                    // 20 give Config.GetExecutionAssignments + "/E7/2/20". pageIndex is not
                    // checked, so any value, negative included, goes into the path as is.
                    return await GetDataResponse<EmployeeLoadsModel>(string.Format("{0}/{1}/{2}/{3}", Config.GetExecutionAssignments, EmployeeCode, pageIndex, App.PageSize));
                }
                else
                    App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }

        public async Task<EmployeeLoadsModel> GetPlannedAssigments(string EmployeeCode, int pageIndex)
        {
            try
            {
                if (App.IsConnected)
                {

                    // Uses the same four-part path as the execution call; only the base URL from
                    // Config differs.
                    return await GetDataResponse<EmployeeLoadsModel>(string.Format("{0}/{1}/{2}/{3}", Config.GetPlannedAssignments, EmployeeCode, pageIndex, App.PageSize));
                }
                else
                    App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Passes the URL unchanged to App.APIManager.GetDataObjectFromAPI. Exceptions are left to
        /// the calling method's catch.
        /// </summary>
        async Task<T> GetDataResponse<T>(string Url) where T : new()
        {

            return await App.APIManager.GetDataObjectFromAPI<T>(Url);
        }
    }
}
