using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using TransApp.DataManager.Interfaces;
using TransApp.Model;

namespace TransApp.DataManager
{
    /// <summary>
    /// The cookies the web pages need for the signed-in user; an empty list when offline or on
    /// failure, so the page still opens.
    /// </summary>
    public class WebViewDataAccess : IWebViewDataAccess
    {
        private readonly IAnalyticsFactory _logWriter;

        public WebViewDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        public async Task<List<PeldavikCookie>> GetCookies(string userName)
        {
            try
            {
                if (App.IsConnected)
                {
                    var cookies = await App.APIManager.GetDataObjectFromAPI<List<PeldavikCookie>>(
                        Config.GetWebViewCookies + "?userName=" + Uri.EscapeDataString(userName ?? string.Empty));
                    return cookies ?? new List<PeldavikCookie>();
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return new List<PeldavikCookie>();
        }
    }
}
