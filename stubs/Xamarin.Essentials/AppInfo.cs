// Stand-in for Xamarin.Essentials' AppInfo: what a device reads from the installed package, the
// host stand-in may set.
namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string Name { get; set; } = "TransApp";
        public static string PackageName { get; set; } = "com.transapp";
        public static string VersionString { get; set; } = "1.0.0";
        public static string BuildString { get; set; } = "1";
    }
}
