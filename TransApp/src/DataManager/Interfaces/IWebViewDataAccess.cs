/*
 * Fetches a list of cookie models for a user name.
 */
using TransApp.Model;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace TransApp.DataManager.Interfaces
{
    public interface IWebViewDataAccess
    {
        Task<List<PeldavikCookie>> GetCookies(string userName);
    }
}
