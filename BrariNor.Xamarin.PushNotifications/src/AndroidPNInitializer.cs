/*
 * Prepares push notifications on Android from an activity. It keeps the activity as the shared
 * context and starts the common notification services. It checks that Google Play services can be
 * used, stores a notification icon id only when one above zero is given, and asks Firebase for the
 * instance id so a listener can handle the token.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using BrariNor.Xamarin.Core.DependencyInjection;
using BrariNor.Xamarin.PushNotifications.AndroidLayer;
using Firebase.Iid;
using System.Diagnostics.CodeAnalysis;

namespace BrariNor.Xamarin.PushNotifications
{
    [ExcludeFromCodeCoverage]
    public static class AndroidPNInitializer
    {
        public static Context context { get; set; }

        /// <summary>
        /// AndroidPNInitializer must be initialized to use PN.
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="savedInstanceState"></param>
        /// <param name="notificationIconId"></param>
        public static void Initialize(Android.App.Activity activity, Bundle savedInstanceState = null, int notificationIconId = 0)
        {

            // Kept both in the static property and in the IoC container, so code without an
            // activity reference can still reach it.
            context = activity;
            IocHelper.RegisterSingleton<Context>(activity);
            InitPNServices.Initialize();
            MakePlayServicesAvailableIsNot(activity);


            /*Set Notification icon*/
            if (notificationIconId > 0)
                BrariNor.Xamarin.PushNotifications.Data.PrefrencesService.Set("notificationIconId", notificationIconId);

            // The null-conditional calls mean no listener is attached when Firebase returns no
            // instance or no task. FirebaseTokenListener receives the completed result together
            // with the activity.
            FirebaseInstanceId.Instance?.GetInstanceId()?.AddOnCompleteListener(new FirebaseTokenListener(activity));
        }

        private static void MakePlayServicesAvailableIsNot(Android.App.Activity activity)
        {
            int apiAvailable = Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(activity);
            if (apiAvailable != Android.Gms.Common.ConnectionResult.Success)
            {
                // A resolvable error starts the Play services prompt, which is not awaited. Any
                // other failure only shows a short toast.
                if (Android.Gms.Common.GoogleApiAvailability.Instance.IsUserResolvableError(apiAvailable))
                {
                    Android.Gms.Common.GoogleApiAvailability.Instance.MakeGooglePlayServicesAvailableAsync(activity);
                }
                else
                {
                    Toast.MakeText(activity, "This device doest not support notficiation", ToastLength.Short).Show();
                }
            }
        }
    }
}
