// Stand-in for Forms' Android platform (Xamarin.Forms.Platform.Android), which cannot be had here:
// Forms.Init sets a headless platform on the device's main loop, and the screen shows the
// application: it creates the current Shell page, enables pages so that alerts are sent, sends
// pages appearing and disappearing as they come and go, and holds each alert until the person at
// the screen answers it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            var loop = global::Android.Device.Current.MainLoop;
            Device.PlatformServices = new PlatformServices(loop);
            Device.Info = new ScreenInfo();
            // The provider registered here gives an empty dictionary. No system styles reach
            // dynamic resources, whereas the Android platform's provider fills in those style
            // keys.
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class ScreenInfo : DeviceInfo
        {
            /// <summary>
            /// Fixed sizes and scale, the same on every run, whereas the Android platform reads
            /// them from the device's display.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 2340);
            public override Size ScaledScreenSize => new Size(360, 780);
            public override double ScalingFactor => 3;
        }

        class PlatformServices : IPlatformServices
        {
            readonly global::Android.MainLoop loop;

            public PlatformServices(global::Android.MainLoop loop) { this.loop = loop; }

            public bool IsInvokeRequired => !loop.IsMainThread;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// Always Light in this stub; the Android platform follows the system's night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);

            public void StartTimer(TimeSpan interval, Func<bool> callback) => BeginInvokeOnMainThread(async () =>
            {
                do await Task.Delay(interval);
                while (callback());
            });

            public Ticker CreateTicker() => new LoopTicker(loop);

            public Assembly[] GetAssemblies() => AssemblyLoadContext.GetLoadContext(typeof(PlatformServices).Assembly).Assemblies.ToArray();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>
            /// This is a fixed table that ignores the element type and useOldSizes; the Android
            /// platform derives these sizes from the theme's text appearances.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: case NamedSize.Caption: return 12;
                    case NamedSize.Medium: case NamedSize.Subtitle: return 16;
                    case NamedSize.Large: case NamedSize.Title: return 20;
                    case NamedSize.Header: return 24;
                    default: return 14;
                }
            }

            /// <summary>
            /// Every view measures 0 by 0 here because no native view exists, whereas the Android
            /// platform measures the view's renderer.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var client = new HttpClient())
                    return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
            }

            public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage(Path.Combine(global::Android.Device.Current.FilesDir, "..", "cache"));

            public void OpenUriAction(Uri uri) => global::Android.App.Application.Context.StartActivity(new Intent(Intent.ActionView).SetDataAndType(global::Android.Net.Uri.Parse(uri.ToString()), null));

            public void QuitApplication() => global::Android.Device.Current.MainLoop.Stop();
        }

        /// <summary>The app's own storage folder, where Forms caches downloaded images.</summary>
        class AppStorage : IIsolatedStorageFile
        {
            readonly string root;

            public AppStorage(string root) { this.root = Directory.CreateDirectory(root).FullName; }

            string Full(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }

        class LoopTicker : Ticker
        {
            readonly global::Android.MainLoop loop;
            Timer timer;

            public LoopTicker(global::Android.MainLoop loop) { this.loop = loop; }

            protected override void EnableTimer() => timer = new Timer(_ => loop.Post(__ => SendSignals(), null), null, 16, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// Hands the application to the headless screen without making renderers or native views,
        /// unlike the Android platform.
        /// </summary>
        protected void LoadApplication(Application application) => global::Android.Device.Current.Screen.Show(application);
    }

    /// <summary>What is on the phone's screen, and what the person there sees and answers.</summary>
    public sealed class Screen
    {
        readonly List<AlertArguments> alerts = new List<AlertArguments>();
        readonly HashSet<Page> shown = new HashSet<Page>();

        public Application Application { get; private set; }

        /// <summary>The alerts waiting for an answer, oldest first.</summary>
        public IReadOnlyList<AlertArguments> Alerts
        {
            get { lock (alerts) return alerts.Where(a => !a.Result.Task.IsCompleted).ToList(); }
        }

        internal void Show(Application application)
        {
            Application = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) =>
            {
                lock (alerts) alerts.Add(args);
            });
            if (application.MainPage is Shell shell)
            {
                shell.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(Shell.CurrentState) || e.PropertyName == nameof(Shell.CurrentItem)) Refresh();
                };
                shell.Navigated += (s, e) => Refresh();
            }
            Refresh();
            application.SendStart();
        }

        /// <summary>Answers an alert as the person at the screen does: true for its accept button.</summary>
        public void Answer(AlertArguments alert, bool accept) => alert.SetResult(accept);

        void Refresh()
        {
            var visible = new List<Page> { Application.MainPage };
            if (Application.MainPage is Shell shell && shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
            {
                visible.Add(content.GetOrCreateContent());
                visible.AddRange(shell.CurrentItem.CurrentItem.Stack.Skip(1));
            }
            var top = visible.LastOrDefault();
            foreach (var page in shown.Where(p => p != top && !(p is Shell)).ToList())
            {
                shown.Remove(page);
                page.SendDisappearing();
            }
            foreach (var page in visible)
            {
                page.IsPlatformEnabled = true;
                if ((page == top || page is Shell) && shown.Add(page)) page.SendAppearing();
            }
        }
    }
}
