using Xamarin.Forms;

namespace TransApp.Helper
{
    /// <summary>
    /// Constant texts and sizes shared by pages and view models; the sizes are read by XAML
    /// through x:Static.
    /// </summary>
    public static class AppConstants
    {
        public const string Load = "Load";
        public const string Trip = "Trip";
        public const string Status_Offered = "Offered";
        public const string Status_Accepted = "Accepted";
        public const string Space = " ";
        public const string Empty = "";

        /// <summary>
        /// Height of the thin separator lines.
        /// </summary>
        public static readonly double BoxviewHeightRequest = Device.RuntimePlatform == Device.iOS ? 0.5 : 1;

        /// <summary>
        /// Height of the load/trip id strip under the navigation bar, and how far it is pulled up
        /// into the bar.
        /// </summary>
        public static readonly double LoadIdHeightRequest = 40;
        public static readonly double LoadIdTranslationY = -1;

        /// <summary>
        /// Width of the content card on tablets.
        /// </summary>
        public static readonly double FrameMaxWidth = 600;
    }
}
