using BrariNor.Xamarin.Core;
using BrariNor.Xamarin.Core.AppStart;
using BrariNor.Xamarin.Core.Database.Interfaces;
using BrariNor.Xamarin.Core.IoC;
using BrariNor.Xamarin.Core.Push;
using BrariNor.Xamarin.Core.Services.Configuration;
using BrariNor.Xamarin.Core.Services.Localization;
using BrariNor.Xamarin.Core.Services.Url;
using BrariNor.Xamarin.PushNotifications.Controls;
using BrariNor.Xamarin.PushNotifications.Push;
using TransApp.Controls.XP.ControlModel;
using TransApp.Helpers;
using TransApp.Views;
using TransApp.Views.XP;
using System.Net.Http;
using TransApp.Resx;
using TransApp.Services;
using Xamarin.Forms;
using BrariNor.Xamarin.Core.Analytics;
using ZXing.Net.Mobile.Forms;
using TransApp.Analytics;
using Microsoft.Extensions.DependencyInjection;
using TransApp.Services.XP;
using TransApp.Controls.XP.HomePage.Tare;
using BrariNor.Xamarin.Core.Services.HttpRequestor;
using TransApp.Views.XP.VolatileStock;
using BrariNor.Accessibility.Forms;
using TransApp.Services.Accessibility;
using TransApp.Validators;
using TransApp.Controls.XP.CarrierServices;

namespace TransApp
{
    /// <summary>
    /// The transapp main app start class.
    /// </summary>
    /// <seealso cref="BrariNor.Xamarin.Core.AppStart.ByApplication" />
    [Xamarin.Forms.Xaml.XamlFilePath("App.xaml")]
    public partial class App : ByApplication
    {
        /// <summary>
        /// The navigation
        /// </summary> 
        public static readonly NavigationPage Navigation = PlatformCore.Navigation;

        /// <summary>
        /// Gets a value indicating whether [location fetch enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [location fetch enabled]; otherwise, <c>false</c>.
        /// </value>
        public static bool LocationFetchEnabled { get; set; } = true;

        /// <summary>
        /// The gray color
        /// </summary>
        public static readonly Color GrayColor = Color.Gray;

        /// <summary>
        /// FetchingLocation
        /// </summary>
        public static bool isFetchingLocation = false;

        /// <summary>
        /// Initializes the component runtime.
        /// </summary>
        private void __InitComponentRuntime()
        {
            // Loads App.xaml into this instance, so the margins, colours, fonts, corner radii and
            // button heights become application resources; pages that resolve those keys as static
            // resources need this to have run first. OnPlatform entries resolve for the running
            // platform, e.g. ButtonHeight gives 36 on iOS and Android and 50 on UWP. The
            // "GrayColor" resource is separate from the static GrayColor field, so changing one
            // leaves the other unchanged.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(App));
        }
    }
}
