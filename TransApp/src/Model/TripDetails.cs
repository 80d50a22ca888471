/*
 * LoadDetails under a second name, used as the type of CarrierDetailModel.TripDetails.
 */
namespace TransApp.Model
{
    public class TripDetails : LoadDetails
    {
    }
}
