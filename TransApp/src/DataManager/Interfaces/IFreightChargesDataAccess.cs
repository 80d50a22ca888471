/*
 * Fetches the freight charges for one load ID as a TenderedModel.
 */
using TransApp.Model.Carrier;
using System.Threading.Tasks;

namespace TransApp.DataManager.Interfaces
{
    public interface IFreightChargesDataAccess
    {
        Task<TenderedModel> GetFreightCharges(string loadId);
    }
}
