using Xamarin.Essentials;

namespace LorleVo.Services
{
    /// <summary>
    /// The device's display through Xamarin.Essentials.
    /// </summary>
    public class DeviceDisplayService : IDeviceDisplay
    {
        public DisplayInfo MainDisplayInfo => DeviceDisplay.MainDisplayInfo;
    }
}
