/*
 * Gives shared code a single, lazily created IPlatformSpecificHelpers, resolved through the
 * Xamarin.Forms DependencyService the first time Current is read. A null result is not handed back
 * to the caller; it is turned into a NotImplementedException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

using Xamarin.Forms;

namespace BrariNor.Xamarin.PlatformSpecificHelpers
{
    /// <summary>
    /// Cross platform access to the platform-specific helpers.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class CrossPlatformSpecificHelpers
    {
        /// <summary>
        /// With PublicationOnly, threads racing on the first read may each run the factory, and the
        /// first stored result wins. A null result is cached as well, so every later read of
        /// Current keeps throwing.
        /// </summary>
        static Lazy<IPlatformSpecificHelpers> implementation = new Lazy<IPlatformSpecificHelpers>(() => CreatePlatformSpecificHelpers(), LazyThreadSafetyMode.PublicationOnly);

        public static void Init() { }

        public static IPlatformSpecificHelpers Current
        {
            get
            {
                var ret = implementation.Value;
                if (ret == null)
                {
                    throw NotImplementedInReferenceAssembly();
                }
                return ret;
            }
        }

        static IPlatformSpecificHelpers CreatePlatformSpecificHelpers()
        {
            return DependencyService.Resolve<IPlatformSpecificHelpers>();
        }

        internal static Exception NotImplementedInReferenceAssembly()
        {
            return new NotImplementedException("This functionality is not implemented in the portable version of this assembly. You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
        }
    }
}
