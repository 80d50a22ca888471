/*
 * Holds the display service handed to its constructor and exposes it unchanged through
 * DeviceDisplay.
 */
namespace LorleVo.Services
{
    public class EssentialsService : IEssentialsService
    {
        public EssentialsService(IDeviceDisplay deviceDisplay)
        {
            DeviceDisplay = deviceDisplay;
        }

        public IDeviceDisplay DeviceDisplay { get; }
    }
}
