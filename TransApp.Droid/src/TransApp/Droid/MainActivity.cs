/*
 * Hosts the Xamarin.Forms app on Android. OnCreate initializes the platform libraries and the IoC
 * container, hooks global exception logging, requests permissions, sets orientation by device type
 * and then loads App. The activity turns MessagingCenter messages from shared code into Android
 * actions: starting and stopping LocationService under a partial wake lock, toggling a foreground
 * service on pause and resume while App.isFetchingLocation is set, and starting push notifications
 * once SplashPage asks. Push payloads arrive through the launch intent or OnNewIntent and are
 * routed to NotificationsPageViewModel. Image-picker results are turned from content URIs into
 * file paths and raised through App.FilesSelectedEvent.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using BrariNor.Xamarin.PlatformSpecificHelpers;
using BrariNor.Xamarin.PlatformSpecificHelpers.CustomEntry;
using TransApp.Droid.DependencyServiceImplementation;
using System;
using Xamarin.Forms;
using BrariNor.Xamarin.PushNotifications;
using BrariNor.Xamarin.PushNotifications.AndroidLayer;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using TransApp.Helper;
using System.IO;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.DataManager.Interfaces;
using System.Threading.Tasks;
using TransApp.Models;
using FFImageLoading.Forms.Platform;
using BrariNor.Xamarin.Core;
using TransApp.Services.Interfaces;
using Microsoft.Identity.Client;
using Xamarin.Essentials;
using System.Collections.Generic;
using Android.Content;
using Android.Widget;
using Newtonsoft.Json.Linq;
using TransApp.ViewModels;
using TransApp.Views;
using Platform = Xamarin.Essentials.Platform;

namespace TransApp.Droid
{
    [Activity(Theme = "@style/MyTheme.Splash", MainLauncher = true, Label = "TMUser", Icon = "@drawable/ic_launcher", LaunchMode = LaunchMode.SingleInstance,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {

        /// <summary>
        /// Reassigned at the start of every OnCreate so static callers reach the running activity.
        /// </summary>
        internal static MainActivity CurrentContext { get; private set; }
        /// <summary>
        /// OnActivityResult treats only results carrying this request code as image-picker results.
        /// </summary>
        public static int PickImageId { get; private set; } = 1000;

        /// <summary>
        /// Partial wake lock held between a StartLocationServiceMessage and a
        /// StopLocationServiceMessage; null while none is held.
        /// </summary>
        private PowerManager.WakeLock _mWakeLock;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Set before any initialization so code running during startup already sees this
            // activity.
            CurrentContext = this;
            base.OnCreate(savedInstanceState);
            // Subscribed before LoadApplication because MessagingCenter does not replay messages
            // sent before a subscription exists.
            SubscribetoLocationService();
            // Xamarin.Essentials needs the activity for its platform and permission helpers;
            // OnRequestPermissionsResult forwards results back to it.
            Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);
            CrossPlatformSpecificHelpers.Init();
            Xamarin.FormsMaps.Init(this, savedInstanceState);
            Rg.Plugins.Popup.Popup.Init(this);
            TransApp.App.RootViewController = this;
            FileService.Init(this);
            // The container must exist before LoadApplication and before anything calls
            // LogException or HandlePushNotificationData, since both resolve services from it.
            App.ConfigureIoCContainer();
            // Both global hooks send exceptions that would otherwise be lost to LogException.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            CachedImageRenderer.Init(true);
            CustomEntryRenderer.Initialize();
            // Requests permissions at startup; OnStart asks again for location if fine location is
            // still missing.
            CheckAppPermissions();
            // Phones stay in portrait; other idioms follow the sensor in all orientations.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                this.RequestedOrientation = ScreenOrientation.Portrait;
            }
            else
            {
                this.RequestedOrientation = ScreenOrientation.FullSensor;
            }

            LoadApplication(new App());
            InitializePushNotificationService(savedInstanceState);
            // Handles a notification tap that launched the activity; taps while it is already
            // running arrive through OnNewIntent.
            if (Intent is not null)
            {
                HandlePushNotificationData(Intent.Extras);
            }
            SetThaiCalender_WhenLocaleIsThai();
        }

        private void InitializePushNotificationService(Bundle savedInstanceState)
        {
            // Push setup waits until SplashPage sends this message; the lambda keeps the
            // savedInstanceState passed to OnCreate.
            MessagingCenter.Subscribe<SplashPage>(this, "InitilizePushNotificationService", (sender) =>
            {
                AndroidPNInitializer.Initialize(this, savedInstanceState, Resource.Drawable.notification_icon_large);
            });
        }

        private void SetThaiCalender_WhenLocaleIsThai()
        {
            var locale = global::Java.Util.Locale.Default;
            if (locale.ToString() == "th_TH")
            {
                var thaiCalendar = new System.Globalization.ThaiBuddhistCalendar();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Forwarding lets awaited Essentials permission requests complete; the base method is
            // not called.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Only fine location is checked, so when it is granted nothing is requested here, even
            // if camera or storage access is missing.
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) != Android.Content.PM.Permission.Granted)
            {
                // From Android 11 (R) on, background location is left out of this request; below R
                // it is asked for together with the others, using request code 0.
                ActivityCompat.RequestPermissions(this, Build.VERSION.SdkInt >= BuildVersionCodes.R
                    ? new String[] { Android.Manifest.Permission.AccessFineLocation, Android.Manifest.Permission.Camera, Android.Manifest.Permission.WriteExternalStorage, Android.Manifest.Permission.ReadExternalStorage }
                    : new String[] { Android.Manifest.Permission.AccessFineLocation, Android.Manifest.Permission.AccessBackgroundLocation, Android.Manifest.Permission.Camera, Android.Manifest.Permission.WriteExternalStorage, Android.Manifest.Permission.ReadExternalStorage }, 0);
            }
        }

        public void CheckAppPermissions()
        {
            // Runtime permissions exist only from API 23; earlier versions grant manifest
            // permissions at install, so nothing is asked.
            if ((int)Build.VERSION.SdkInt < 23)
            {
                return;
            }
            else
            {
                // Same Android 11 split as OnStart, with background location added only below R;
                // request code 1.
                RequestPermissions(Build.VERSION.SdkInt >= BuildVersionCodes.R
                ? new[]
                {
                Android.Manifest.Permission.ReadExternalStorage,
                Android.Manifest.Permission.WriteExternalStorage,
                Android.Manifest.Permission.Camera,
                Android.Manifest.Permission.AccessFineLocation
            }
                : new[]
                {
                Android.Manifest.Permission.ReadExternalStorage,
                Android.Manifest.Permission.WriteExternalStorage,
                Android.Manifest.Permission.Camera,
                Android.Manifest.Permission.AccessFineLocation,
                Android.Manifest.Permission.AccessBackgroundLocation
            }, 1);
                return;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // While location is being fetched and the activity leaves the foreground, a foreground
            // service is started so tracking can go on; OnResume sends the matching stop.
            if (App.isFetchingLocation)
            {
                MessagingCenter.Send(new StartForegroundService(), "StartForegroundService");
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Back in the foreground, the service started in OnPause is stopped.
            if (App.isFetchingLocation)
            {
                MessagingCenter.Send(new StopForegroundService(), "StopForegroundService");
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        private void TaskScheduler_UnobservedTaskException(Object sender, UnobservedTaskExceptionEventArgs e)
        {
            LogException(e.Exception);
        }

        private void CurrentDomain_UnhandledException(Object sender, UnhandledExceptionEventArgs e)
        {
            // If ExceptionObject is not an Exception, ex is null and is passed on as null; the try
            // keeps the crash handler itself from throwing.
            try
            {
                var ex = e.ExceptionObject as Exception;
                LogException(ex);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Resolves the writer on each call; any failure, such as an unready container or a
        /// throwing writer, is swallowed so the handlers never raise.
        /// </summary>
        private void LogException(Exception exception)
        {
            try
            {
                var logWriter = IocHelper.Resolve<ILogWriter>();
                logWriter.WriteError(exception);
            }
            catch (Exception)
            {

            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Picker results need the picker request code, an OK result and non-null data; an
            // empty path list raises no event.
            if (requestCode == PickImageId && resultCode == Result.Ok && data != null)
            {
                List<string> selImages = GetImages(data);

                if (selImages != null && selImages.Count > 0)
                {
                    App.FilesSelectedEvent.Invoke(selImages, EventArgs.Empty);
                }
            }

            // Called for every result, whatever its code, so an interactive sign-in started
            // through Microsoft.Identity.Client can finish.
            AuthenticationContinuationHelper.SetAuthenticationContinuationEventArgs(requestCode, resultCode, data);
        }

        /// <summary>
        /// A multi-selection arrives as ClipData with one item per image, a single pick as
        /// data.Data. Unresolvable URIs are skipped, so picking 3 images where 1 fails yields 2
        /// paths.
        /// </summary>
        public List<string> GetImages(Intent data)
        {
            List<string> paths = new List<string>();
            ClipData clip = data.ClipData;
            if (clip != null)
            {
                for (int i = 0; i < clip.ItemCount; i++)
                {
                    Android.Net.Uri uri = clip.GetItemAt(i).Uri;
                    string path = GetRealPathFromURI(uri);
                    if (path != null)
                    {
                        paths.Add(path);
                    }
                }
            }
            else
            {
                Android.Net.Uri uri = data.Data;
                string path = GetRealPathFromURI(uri);
                if (path != null)
                {
                    paths.Add(path);
                }
            }

            return paths;
        }

        /// <summary>
        /// First tries the file-path column on the URI itself, then looks up the image by document
        /// id in MediaStore. Any failure gives null.
        /// </summary>
        public string GetRealPathFromURI(Android.Net.Uri contentURI)
        {
            try
            {
                Android.Database.ICursor cursor = null;
                var columnIndex = "";
                cursor = ContentResolver.Query(contentURI, null, null, null, null);
                cursor.MoveToFirst();
                // GetColumnIndex returns -1 when the provider exposes no file-path column.
                int columnIndex1 = cursor.GetColumnIndex(Android.Provider.MediaStore.MediaColumns.Data);

                // Android 13 or above throws an error so following the below code.
                if (columnIndex1 != -1) // if it did not return -1 return the path
                {
                    columnIndex = cursor.GetString(columnIndex1);
                }
                else
                {
                    Android.Database.ICursor imageCursor = null;
                    string[] proj = { Android.Provider.MediaStore.MediaColumns.Data };
                    // Media document ids take the form "type:number", so "image:42" yields "42";
                    // an id with no colon makes the index throw and lands in the catch.
                    string id = Android.Provider.DocumentsContract.GetDocumentId(contentURI).Split(':')[1];
                    string sel = Android.Provider.MediaStore.Images.Media.InterfaceConsts.Id + "=?";
                    // The internal image store is searched first and the external one only when it
                    // returns no rows.
                    imageCursor = ContentResolver.Query(Android.Provider.MediaStore.Images.Media.InternalContentUri, proj, sel, new string[] { id }, null);
                    if (imageCursor.Count == 0)
                    {
                        imageCursor = ContentResolver.Query(Android.Provider.MediaStore.Images.Media.ExternalContentUri, proj, sel, new string[] { id }, null);
                    }
                    // A missing column throws here; an empty result makes GetString fail. Both end
                    // in the catch.
                    int index = imageCursor.GetColumnIndexOrThrow(Android.Provider.MediaStore.MediaColumns.Data);
                    imageCursor.MoveToFirst();
                    columnIndex = imageCursor.GetString(index);
                }

                return columnIndex;
            }
            catch (Exception ex)
            {
                // Failures are logged and shown as a toast, then null is returned, which GetImages
                // skips.
                GenericHelper.LogExceptionInAppCenter(ex);
                Toast.MakeText(Android.App.Application.Context, "Unable to get path", ToastLength.Long).Show();
            }

            return null;
        }

        private void SubscribetoLocationService()
        {
            MessagingCenter.Subscribe<StartLocationServiceMessage>(this, "StartLocationServiceMessage", (message) =>
            {
                // A partial wake lock keeps the CPU running with the screen off while
                // LocationService works.
                PowerManager pm = (PowerManager)GetSystemService(PowerService);
                _mWakeLock = pm.NewWakeLock(WakeLockFlags.Partial, "BackgroundMode");
                _mWakeLock.Acquire();

                var intent = new Intent(this, typeof(LocationService));
                StartService(intent);
            });

            MessagingCenter.Subscribe<StopLocationServiceMessage>(this, "StopLocationServiceMessage", (message) =>
            {
                // The null check lets a stop without a start, or a repeated stop, leave the lock
                // alone; the service stop is still sent.
                if (_mWakeLock != null)
                {
                    _mWakeLock.Release();
                    _mWakeLock = null;
                }
                var intent = new Intent(this, typeof(LocationService));
                StopService(intent);
            });
        }

        /// <summary>
        /// Subscribes a handler that appends each received string as a line to Location.txt in the
        /// public Downloads folder and shows it in a toast.
        /// </summary>
        private void SaveLocationToTextFile()
        {
            MessagingCenter.Subscribe<SaveLocationToTextFile, string>(this, "SaveLocationToTextFile", async (sender, arg) =>
        {
            string location = arg;
            string downloadsDir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).Path;
            string filePath = Path.Combine(downloadsDir, "Location.txt");

            using (StreamWriter writer = File.AppendText(filePath))
            {
                await writer.WriteLineAsync(location);
                // The toast is posted to the UI thread because the thread after the await is not
                // guaranteed.
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, location, ToastLength.Short).Show();
                });
            }

        });

        }

        /// <summary>
        /// With SingleInstance launch mode, notification taps while the activity exists arrive here
        /// instead of through OnCreate.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            HandlePushNotificationData(intent.Extras);
        }

        private void HandlePushNotificationData(Bundle extras)
        {
            // Only extras whose notificationIntent value matches the expected receiver are
            // handled; all others are ignored.
            if (extras != null && extras.Size() > 0 && extras.ContainsKey("notificationIntent") && extras.GetString("notificationIntent") == "com.peldavik.mobility.receiver.pushreciever")
            {
                var extra = extras?.GetBundle("data"); //this is the key from where we get our data
                var notification = extra?.ToNotification();
                if (notification != null)
                {
                    // navprops holds a JSON string; if it is missing, an empty object is used and
                    // both ids fall back to empty strings, so {"loadId":"L1"} gives loadId "L1"
                    // and tripId "".
                    var navProps = notification.Extras.ContainsKey("navprops") ? JObject.Parse(notification.Extras["navprops"].ToString()) : new JObject();
                    string loadId = (navProps.ContainsKey("loadId")) ? navProps["loadId"].ToString() : string.Empty;
                    string tripId = (navProps.ContainsKey("tripId")) ? navProps["tripId"].ToString() : string.Empty;
                    // Navigation runs on the main thread, and the view model is resolved from the
                    // container at tap time.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                            NotificationsPageViewModel notificationsPageViewModel = IocHelper.Resolve<NotificationsPageViewModel>();
                            await notificationsPageViewModel.NotificationNavigateToPage(loadId, tripId);
                    });

                }
            }
        }
    }
}
