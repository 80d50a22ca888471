/*
 * Declares one read-only flag that tells whether the device is connected.
 */
namespace BrariNor.Xamarin.Core.Network
{
    public interface INetworkService
    {
        bool IsConnected { get; }
    }
}
