// Stand-in for the Android phone, which cannot be had here: its main loop, the app's manifest and
// files, the soft keyboard, granted permissions, the intents handed to the system (such as the
// package installer), airplane mode (no network while it is on), and a launcher that does the
// OS's part: it creates the activity marked MainLauncher and drives its lifecycle.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views.InputMethods;
using Xamarin.Forms.Platform.Android;

namespace Android
{
    public sealed class Device
    {
        public static Device Current { get; private set; }

        readonly Assembly app;

        Device(Assembly app)
        {
            this.app = app;
            var manifest = XDocument.Load(Path.Combine(Path.GetDirectoryName(app.Location), "AndroidManifest.xml")).Root;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            Manifest = ((string)manifest.Attribute("package"), (string)manifest.Attribute(android + "versionName"));
            FilesDir = Path.Combine(Environment.GetEnvironmentVariable("ANDROID_DATA") ?? Path.GetTempPath(), Manifest.Package, "files");
            Directory.CreateDirectory(FilesDir);
        }

        public (string Package, string VersionName) Manifest { get; }
        public BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.R;
        public int Pid { get; } = Environment.ProcessId;
        public string FilesDir { get; }
        public MainLoop MainLoop { get; } = new MainLoop();
        public InputMethodManager Keyboard { get; } = new InputMethodManager();
        public ConcurrentBag<Intent> Intents { get; } = new ConcurrentBag<Intent>();
        public HashSet<string> Granted { get; } = new HashSet<string>();
        public ConcurrentDictionary<string, string> SharedFiles { get; } = new ConcurrentDictionary<string, string>();
        public List<Activity> Activities { get; } = new List<Activity>();
        public Screen Screen { get; } = new Screen();
        public bool AirplaneMode { get; set; }
        public bool Killed { get; private set; }

        /// <summary>Starts the app of the given assembly as the launcher icon does.</summary>
        public static Device Launch(Assembly app)
        {
            Current?.MainLoop.Stop();
            Current = new Device(app);
            var launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Current.MainLoop.Send(() =>
            {
                Application.Context = new Application();
                Current.Start(launcher);
            });
            return Current;
        }

        internal void Start(Type activityType)
        {
            var activity = (Activity)Activator.CreateInstance(activityType);
            Activities.Add(activity);
            activity.Create();
        }

        internal void Kill(int pid)
        {
            if (pid != Pid) return;
            Killed = true;
            MainLoop.Stop();
        }
    }

    /// <summary>The app's main (UI) thread: it runs what is posted to it, one at a time.</summary>
    public sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;

        public MainLoop()
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Errors.Add(e);
                        Console.Error.WriteLine("Unhandled exception on the main thread: " + e);
                    }
                }
            }) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public ConcurrentBag<Exception> Errors { get; } = new ConcurrentBag<Exception>();
        public bool IsMainThread => Thread.CurrentThread == thread;

        /// <summary>
        /// Unlike the base SynchronizationContext, which queues Post to the thread pool, posts here
        /// run one at a time on the main thread, and once Stop has been called they are dropped
        /// without error.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            if (!queue.IsAddingCompleted) queue.Add(() => d(state));
        }

        /// <summary>
        /// The base SynchronizationContext runs Send inline on the calling thread. Here Send runs
        /// on the main thread while the caller waits up to 30 seconds, and an exception thrown
        /// there comes back wrapped in TargetInvocationException.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state) => Send(() => d(state));

        public void Send(Action action)
        {
            if (IsMainThread)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                }, null);
                if (!done.Wait(TimeSpan.FromSeconds(30))) throw new TimeoutException("the main thread did not answer");
            }
            if (error != null) throw new TargetInvocationException(error);
        }

        public void Stop() => queue.CompleteAdding();
    }
}
