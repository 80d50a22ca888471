/*
 * Exposes the app's version string and package name from Xamarin.Essentials AppInfo behind an
 * interface, read afresh on each access.
 */
using Xamarin.Essentials;

namespace BrariNor.Xamarin.Core.Essentails
{
    public interface IEssentialsService
    {
        string BuildVersion { get; }
        string PackageName { get; }
    }

    public class EssentialsService : IEssentialsService
    {
        /// <summary>
        /// The app's version, e.g. "1.2.0".
        /// </summary>
        public string BuildVersion => AppInfo.VersionString;

        public string PackageName => AppInfo.PackageName;
    }
}
