// Stands in for Android and the Xamarin.Forms platform: what Forms.Init sets up on a phone (the
// platform services behind Device, the screen's metrics, the system resources), without renderers.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TransApp.Host
{
    public static class Platform
    {
        /// <summary>Does what Forms.Init does on Android, with the host's UI thread as the main thread.</summary>
        public static void Init(UiThread ui)
        {
            Device.PlatformServices = new PlatformServices(ui);
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        private sealed class PlatformServices : IPlatformServices
        {
            private static readonly HttpClient Http = new HttpClient();
            private readonly UiThread _ui;

            public PlatformServices(UiThread ui)
            {
                _ui = ui;
            }

            public bool IsInvokeRequired => !_ui.IsCurrent;

            /// <summary>
            /// The theme is always Light, whereas Android reports Dark when the phone's dark mode
            /// is on, so values given for Dark in AppThemeBinding are never used here.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => _ui.Enqueue(action);

            public Ticker CreateTicker() => new HostTicker();

            /// <summary>The loaded assemblies and all they reference, as a phone has the whole app from the start.</summary>
            public Assembly[] GetAssemblies()
            {
                var all = AppDomain.CurrentDomain.GetAssemblies().ToList();
                for (int i = 0; i < all.Count; i++)
                {
                    foreach (var name in all[i].GetReferencedAssemblies().Where(n => all.All(a => a.GetName().Name != n.Name)))
                    {
                        try
                        {
                            all.Add(Assembly.Load(name));
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
                return all.ToArray();
            }

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            /// <summary>Android's sizes in device-independent units.</summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Title: return 24;
                    case NamedSize.Header: return 96;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore(Path.Combine(FileSystem.CacheDirectory, "isolated"));

            public void OpenUriAction(Uri uri) => Launcher.OpenAsync(uri);

            /// <summary>Like Android's Handler.PostDelayed: the callback runs on the UI thread, again while it answers true.</summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Task.Delay(interval).ContinueWith(_ => _ui.Enqueue(() =>
                {
                    if (callback())
                    {
                        StartTimer(interval, callback);
                    }
                }));
            }

            public void QuitApplication() => Environment.Exit(0);

            /// <summary>
            /// Every native size is zero, whereas on a phone the renderer measures the native
            /// control, so a view sized to its content measures as zero here.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
        }

        /// <summary>The app's isolated storage (Xamarin.Forms' image cache) as a folder under the device's cache.</summary>
        private sealed class FolderStore : IIsolatedStorageFile
        {
            private readonly string _root;

            public FolderStore(string root)
            {
                _root = root;
                Directory.CreateDirectory(root);
            }

            private string Full(string path) => Path.Combine(_root, path.TrimStart('/', '\\'));

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }

        /// <summary>Animations are off, as with the phone's animator duration scale at zero: they end at once.</summary>
        private sealed class HostTicker : Ticker
        {
            public override bool SystemEnabled => false;

            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }

        private sealed class HostDeviceInfo : Xamarin.Forms.Internals.DeviceInfo
        {
            private static DisplayInfo Display => DeviceDisplay.MainDisplayInfo;

            public override Size PixelScreenSize => new Size(Display.Width, Display.Height);

            public override Size ScaledScreenSize => new Size(Display.Width / Display.Density, Display.Height / Display.Density);

            public override double ScalingFactor => Display.Density;
        }

        private sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            /// <summary>
            /// An empty dictionary, whereas Android's provider fills in the Device.Styles entries
            /// (such as BodyStyle), so styles based on those keys find nothing here.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
