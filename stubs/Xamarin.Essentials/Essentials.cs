// Stand-in for the device part of Xamarin.Essentials: the served package only throws off a device.
// Built for netstandard2.0 (what the Forms library compiles against; there, like the served
// reference assembly, it throws) and for net10.0, where it asks the Android stand-in (the device)
// as the real package asks Android.
using System;
using System.IO;
using System.Threading.Tasks;
#if NET
using Android.App;
#endif

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density) { Width = width; Height = height; Density = density; }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class Connectivity
    {
#if NET
        public static NetworkAccess NetworkAccess => Android.Device.Current.AirplaneMode ? NetworkAccess.None : NetworkAccess.Internet;
#else
        public static NetworkAccess NetworkAccess => Device(() => NetworkAccess.Internet);
#endif

        internal static T Device<T>(Func<T> onDevice)
        {
#if NET
            return onDevice();
#else
            throw new NotImplementedException("This functionality is not implemented in the portable version of this assembly.");
#endif
        }
    }

    public static class AppInfo
    {
#if NET
        public static string VersionString => Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionName;
#else
        public static string VersionString => Connectivity.Device<string>(null);
#endif
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => Connectivity.Device(() =>
        {
#if NET
            Application.Context.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView).SetDataAndType(Android.Net.Uri.Parse(uri), null));
#endif
            return Task.CompletedTask;
        });
    }

    public static class DeviceDisplay
    {
        public static bool KeepScreenOn { get; set; }
        public static DisplayInfo MainDisplayInfo => Connectivity.Device(() => new DisplayInfo(1080, 2340, 3));
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            internal abstract string AndroidPermission { get; }
        }

        public class Camera : BasePermission
        {
            internal override string AndroidPermission => "android.permission.CAMERA";
        }

        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new() => Connectivity.Device(() =>
        {
#if NET
            var granted = Application.Context.CheckSelfPermission(new T().AndroidPermission) == Android.Content.PM.Permission.Granted;
            return Task.FromResult(granted ? PermissionStatus.Granted : PermissionStatus.Denied);
#else
            return Task.FromResult(PermissionStatus.Unknown);
#endif
        });
    }

    public class FileResult
    {
        readonly string fullPath;

        public FileResult(string fullPath) { this.fullPath = fullPath; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(fullPath));
    }

    public static class MediaPicker
    {
        const string BlankJpeg = "/9j/2wBDAAEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQH/wAALCAAIAAgBAREA/8QAFAABAAAAAAAAAAAAAAAAAAAAAP/EABQQAQAAAAAAAAAAAAAAAAAAAAD/2gAIAQEAAD8AP//Z";

        public static bool IsCaptureSupported => Connectivity.Device(() => true);

        public static Task<FileResult> CapturePhotoAsync() => Connectivity.Device(() =>
        {
#if NET
            // The person allows the camera when asked; the photo is a blank placeholder image.
            Android.Device.Current.Granted.Add(new Permissions.Camera().AndroidPermission);
            var path = Path.Combine(Application.Context.GetExternalFilesDir(null).AbsolutePath, "photo.jpg");
            File.WriteAllBytes(path, Convert.FromBase64String(BlankJpeg));
            return Task.FromResult(new FileResult(path));
#else
            return Task.FromResult<FileResult>(null);
#endif
        });
    }
}
