using System.Collections.Generic;
using TransApp.Model.HomePage;

namespace TransApp.Model.TripDetail
{
    /// <summary>
    /// The stop locations of a load or trip.
    /// </summary>
    public class StopLocationInfo
    {
        public List<StopLocation> Info { get; set; }
    }
}
