/*
 * Contract giving access to an IDeviceDisplay and its MainDisplayInfo.
 */
namespace LorleVo.Services
{
    public interface IEssentialsService
    {
        IDeviceDisplay DeviceDisplay { get; }
    }
}
