namespace BrariNor.Xamarin.Core.Helpers.Interfaces
{
    /// <summary>
    /// Platform services; the platform registers the implementation with DependencyService.
    /// </summary>
    public interface INativeHelpers
    {
        /// <summary>
        /// Device language as a tag such as "en-US".
        /// </summary>
        string GetDeviceLanguage();
        void ClearBrowserCookies();
    }
}
