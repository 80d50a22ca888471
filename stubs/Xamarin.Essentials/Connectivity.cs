// Stand-in for Xamarin.Essentials' Connectivity: the network is what the host stand-in says
// (online over Wi-Fi until it sets otherwise).
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public enum ConnectionProfile { Unknown, Bluetooth, Cellular, Ethernet, WiFi }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }
        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        static NetworkAccess networkAccess = NetworkAccess.Internet;

        /// <summary>
        /// The host sets it to take the device off line or back; a change raises ConnectivityChanged.
        /// </summary>
        public static NetworkAccess NetworkAccess
        {
            get => networkAccess;
            set
            {
                if (networkAccess == value)
                {
                    return;
                }
                networkAccess = value;
                ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value, ConnectionProfiles));
            }
        }

        /// <summary>Wi-Fi while any network is reachable, none otherwise.</summary>
        public static IEnumerable<ConnectionProfile> ConnectionProfiles =>
            networkAccess == NetworkAccess.None || networkAccess == NetworkAccess.Unknown
                ? new ConnectionProfile[0]
                : new[] { ConnectionProfile.WiFi };

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}
