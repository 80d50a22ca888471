/*
 * Posts free event text against an entity ID and type and returns the raw HTTP response.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace TransApp.DataManager.Interfaces
{
    public interface IGeneralEventDataAccess
    {
        Task<HttpResponseMessage> CreateGeneralEvent(string entityID, string entityType, string eventText);
    }
}
