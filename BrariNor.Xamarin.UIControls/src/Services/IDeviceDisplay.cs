/*
 * Contract exposing the main display's Xamarin.Essentials DisplayInfo through an interface.
 */
using Xamarin.Essentials;

namespace LorleVo.Services
{
    public interface IDeviceDisplay
    {
        DisplayInfo MainDisplayInfo { get; }
    }
}
