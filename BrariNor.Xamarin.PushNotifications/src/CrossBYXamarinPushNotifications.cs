/*
 * Exposes one lazily created IBYXamarinPushNotifications instance through Current and IsSupported.
 * Both read the same Lazy value, so whichever is used first triggers its creation.
 */
using BrariNor.Xamarin.PushNotifications;
using System;

namespace BrariNor.Xamarin.PushNotifications
{
    public static class CrossBYXamarinPushNotifications
    {
        /// <summary>
        /// PublicationOnly lets several threads run the factory at once, but only the first
        /// finished value is stored and returned to every caller.
        /// </summary>
        static Lazy<IBYXamarinPushNotifications> implementation = new Lazy<IBYXamarinPushNotifications>(() => CreatePeldavikXamarinPushNotifications(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Gets if the plugin is supported on the current platform.
        /// </summary>
        public static bool IsSupported => implementation.Value == null ? false : true;

        /// <summary>
        /// Current plugin implementation to use
        /// </summary>
        public static IBYXamarinPushNotifications Current
        {
            get
            {
                var ret = implementation.Value;
                if (ret == null)
                {
                    // Reached only if the factory yields null. The factory shown always returns a
                    // new object, so Current does not throw here.
                    throw NotImplementedInReferenceAssembly();
                }
                return ret;
            }
        }

        static IBYXamarinPushNotifications CreatePeldavikXamarinPushNotifications()
        {
            return new BYXamarinPushNotificationsImplementation();
        }

        internal static Exception NotImplementedInReferenceAssembly()
        {
            return new NotImplementedException("This functionality is not implemented in the portable version of this assembly.  You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
        }
    }
}
