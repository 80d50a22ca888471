using Xamarin.Essentials;

namespace BrariNor.Xamarin.Core.Network
{
    public class NetworkService : INetworkService
    {
        /// <summary>
        /// True while the device has internet access.
        /// </summary>
        public bool IsConnected => Connectivity.NetworkAccess == NetworkAccess.Internet;
    }
}
