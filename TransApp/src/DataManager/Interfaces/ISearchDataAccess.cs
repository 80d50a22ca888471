/*
 * Searches by entity type, page index, persona and text, all passed as strings; one method returns
 * a TenderModel, the other a LoadModel.
 */
using System.Threading.Tasks;
using TransApp.Model;
using TransApp.Model.Carrier;

namespace TransApp.DataManager.Interfaces
{
    public interface ISearchDataAccess
    {
        Task<TenderModel> GetTenderedModelSearchedResults(string entityType,
            string pageIndex, string persona, string searchText);

        Task<LoadModel> GetLoadModelSearchedResults(string entityType,
            string pageIndex, string persona, string searchText);
    }
}
