// Stand-in for the Android and Java types that the Android head uses (Mono.Android, AndroidX), which
// cannot be had here: they act on the device that Device holds.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Java.Lang
{
    public class Object { }

    public static class Math
    {
        public static int Abs(int a) => System.Math.Abs(a);
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }

        public string AbsolutePath { get; }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// This is empty here; in Mono.Android, it updates the app's resource id values.
        /// </summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Info(string tag, string message)
        {
            // Writes to the console and returns 0, whereas Android's Log.i writes to logcat and
            // returns the number of bytes written.
            Console.WriteLine($"{tag}: {message}");
            return 0;
        }
    }
}

namespace Android.OS
{
    public class Bundle { }

    public interface IBinder { }

    public enum BuildVersionCodes { M = 23, N = 24, O = 26, P = 28, Q = 29, R = 30 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => Device.Current.SdkInt;
        }
    }

    public static class Process
    {
        public static int MyPid() => Device.Current.Pid;

        public static void KillProcess(int pid) => Device.Current.Kill(pid);
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string uri;

        Uri(string uri) { this.uri = uri; }

        public static Uri Parse(string uri) => new Uri(uri);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public override string ToString() => uri;
    }
}

namespace Android.Content.PM
{
    public enum PackageInfoFlags { }

    public enum Permission { Denied = -1, Granted = 0 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    public class PackageInfo
    {
        public string VersionName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// The flags are ignored, and an unknown package throws InvalidOperationException, whereas
        /// Android throws PackageManager.NameNotFoundException.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            packageName == Device.Current.Manifest.Package ? new PackageInfo { VersionName = Device.Current.Manifest.VersionName } : throw new InvalidOperationException("NameNotFoundException: " + packageName);
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { GrantReadUriPermission = 0x1, NewTask = 0x10000000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action) { Action = action; }

        public string Action { get; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";

        public PackageManager PackageManager { get; } = new PackageManager();
        public string PackageName => Device.Current.Manifest.Package;

        /// <summary>
        /// The type argument is ignored and every type gives the same files directory, whereas
        /// Android gives a subdirectory named for the type.
        /// </summary>
        public Java.IO.File GetExternalFilesDir(string type) => new Java.IO.File(Device.Current.FilesDir);

        public Java.Lang.Object GetSystemService(string name) => name == InputMethodService ? Device.Current.Keyboard : null;

        public void StartActivity(Intent intent) => Device.Current.Intents.Add(intent);

        public Permission CheckSelfPermission(string permission) => Device.Current.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
    }
}

namespace Android.Graphics
{
    public class Rect
    {
        public int Bottom { get; set; }
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public IBinder WindowToken { get; } = new Token();
        public int Bottom { get; set; } = 2340;

        public void ClearFocus() => Device.Current.Keyboard.Focused = null;

        public void GetWindowVisibleDisplayFrame(Android.Graphics.Rect rect) => rect.Bottom = Bottom - (Device.Current.Keyboard.Showing ? 900 : 0);

        class Token : IBinder { }
    }

    public class Window
    {
        public View DecorView { get; } = new View();
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0 }

    /// <summary>The soft keyboard: it shows while a text field has focus and hides when asked.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public object Focused { get; set; }
        public bool Showing { get; set; }

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            var wasShowing = Showing;
            Showing = false;
            return wasShowing;
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        /// <summary>
        /// Gives the decor view whenever anything has focus, whereas Android gives the focused view
        /// itself.
        /// </summary>
        public Android.Views.View CurrentFocus => Device.Current.Keyboard.Focused == null ? null : Window.DecorView;
        public Android.Views.Window Window { get; } = new Android.Views.Window();
        public bool IsFinishing { get; private set; }
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        internal void Create() => OnCreate(null);

        public void StartActivity(Type type) => Device.Current.Start(type);

        public void Finish() => IsFinishing = true;
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity { }
}

namespace AndroidX.Core.Content
{
    /// <summary>Hands out content:// addresses for the app's files and resolves them back.</summary>
    public static class FileProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            // Every file gets the fixed files/ segment plus its bare name, with no check against
            // the provider's configured paths; Android's FileProvider rejects files outside those
            // paths.
            var uri = $"content://{authority}/files/{System.IO.Path.GetFileName(file.AbsolutePath)}";
            global::Android.Device.Current.SharedFiles[uri] = file.AbsolutePath;
            return Android.Net.Uri.Parse(uri);
        }
    }
}
