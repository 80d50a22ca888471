/*
 * Both public searches build the same query with SearchUrl and differ only in the model the JSON
 * answer is read into. GetDataResponse checks App.IsConnected, alerts the user when offline, and
 * reports any exception through the analytics service before returning default.
 */
using System;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using TransApp.DataManager.Interfaces;
using TransApp.Model;
using TransApp.Model.Carrier;

namespace TransApp.DataManager
{
    /// <summary>
    /// One page of search results: tenders for carriers and employees, loads for drivers. Pages
    /// count from 1; the answer's PageIndex names the next page. Null when offline or after a
    /// logged exception.
    /// </summary>
    public class SearchDataAccess : ISearchDataAccess
    {
        private readonly IAnalyticsFactory _logWriter;

        public SearchDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        public async Task<TenderModel> GetTenderedModelSearchedResults(string entityType,
            string pageIndex, string persona, string searchText)
        {
            return await GetDataResponse<TenderModel>(SearchUrl(entityType, pageIndex, persona, searchText));
        }

        public async Task<LoadModel> GetLoadModelSearchedResults(string entityType,
            string pageIndex, string persona, string searchText)
        {
            return await GetDataResponse<LoadModel>(SearchUrl(entityType, pageIndex, persona, searchText));
        }

        private static string SearchUrl(string entityType, string pageIndex, string persona, string searchText)
        {
            // Only searchText is escaped, since typed text may hold spaces, ampersands or other
            // reserved characters: "A&B" becomes "A%26B", and a null search sends searchText= with
            // no value. entityType, pageIndex and persona are added as given, so they must already
            // be safe in a query.
            return Config.Search + $"?entityType={entityType}&pageIndex={pageIndex}&persona={persona}"
                + "&searchText=" + Uri.EscapeDataString(searchText ?? string.Empty);
        }

        private async Task<T> GetDataResponse<T>(string url)
        {
            try
            {
                if (App.IsConnected)
                {
                    return await App.APIManager.GetDataObjectFromAPI<T>(url);
                }
                // After the alert the method still returns default(T), which for the model classes
                // is null.
                App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                // The exception is reported to analytics and swallowed, so a failed search looks
                // the same to the caller as being offline.
                _logWriter.LogException(ex);
            }
            return default(T);
        }
    }
}
