using BrariNor.Xamarin.Core.DependencyInjection;

namespace BrariNor.Xamarin.Authentication.Liam
{
    /// <summary>
    /// Liam initilizer.
    /// </summary>
    public static class LiamInitilizer
    {
        /// <summary>
        /// Gets or sets the root view controller.
        /// </summary>
        /// <value>The root view controller.</value>
        public static object RootViewController { get; set; }

        /// <summary>
        /// Init the specified rootViewController.
        /// </summary>
        /// <param name="rootViewController">Root view controller.</param>
        public static void Init(object rootViewController)
        {
            // Stored before registration because GetLiamAccessToken passes it as the parent for
            // interactive login.
            RootViewController = rootViewController;
            IocHelper.RegisterSingleton<ILiamAuthenticator, LiamAuthenticator>();
            // Builds the service provider right after registering, so Init must run before the
            // authenticator is resolved.
            IocHelper.BuildServiceProvider();
        }
    }
}
