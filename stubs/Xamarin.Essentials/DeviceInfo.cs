// Stand-in for Xamarin.Essentials' DeviceInfo: the device is this machine, unless the host stand-in
// sets other values.
using System;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static string Name { get; set; } = Environment.MachineName;
        public static string VersionString { get; set; } = Environment.OSVersion.Version.ToString();
    }
}
