/*
 * Gets the current Xamarin.Essentials Location and reverse-geocodes a latitude and longitude into
 * placemarks.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TransApp.Services.Interfaces
{
    public interface IGeoLocationService
    {
        Task<Location> GetCurrentLocation();
        Task<IEnumerable<Placemark>> GetPlacemarksAsync(double Latitude, double Longitude);
    }
}
