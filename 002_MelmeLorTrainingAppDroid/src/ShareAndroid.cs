/*
 * Implements the shared IShare interface on Android and registers it through the Dependency
 * assembly attribute, so Xamarin.Forms common code can reach platform features: app version, APK
 * install, download folder, keyboard hiding, process exit and the height hidden below the visible
 * window. The keyboard and height methods read MainActivity.ActivityInstance, so they need that
 * activity to be running.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Droid;
using Java.IO;
using Java.Lang;
using System;
using Xamarin.Forms;

[assembly: Dependency(typeof(ShareAndroid))]
namespace MelmeLor.Training.App.Droid
{
    public class ShareAndroid : IShare
    {
        public string GetVersion()
        {
            var context = global::Android.App.Application.Context;
            if (context == null) return null;

            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }

        public void Install(string filePath)
        {
            var context = global::Android.App.Application.Context;
            if (context == null) return;

            var file = new File(filePath);
            var intent = new Intent(Intent.ActionView);

            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                var uri = MyFileProvider.GetUriForFile(file);
                intent.SetDataAndType(uri, "application/vnd.android.package-archive");
                // NewTask is required because the application context, not an activity, starts the
                // installer.
                intent.SetFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.NewTask);
                context.StartActivity(intent);
            }
            else
            {
                var uri = global::Android.Net.Uri.FromFile(file);
                intent.SetDataAndType(uri, "application/vnd.android.package-archive");
                intent.SetFlags(ActivityFlags.NewTask);
                context.StartActivity(intent);
            }
        }   

        public string GetDownloadDirectory()
        {
            // Passing null returns the app's own external files root, which needs no storage
            // permission.
            return global::Android.App.Application.Context.GetExternalFilesDir(null).AbsolutePath;
        }

        public void HideKeyboard()
        {
            var context = global::Android.App.Application.Context;
            var imm = context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            if (imm != null)
            {
                var activity = MainActivity.ActivityInstance;
                var token = activity.CurrentFocus?.WindowToken;
                imm.HideSoftInputFromWindow(token, HideSoftInputFlags.None);
                activity.Window.DecorView.ClearFocus();
            }
        }

        public void CloseApp()
        {
            // Ends the process at once, without running activity lifecycle callbacks.
            global::Android.OS.Process.KillProcess(global::Android.OS.Process.MyPid());
        }

        public int DecorViewHeight()
        {
            var decorview = MainActivity.ActivityInstance.Window.DecorView;
            var rect = new Android.Graphics.Rect();
            decorview.GetWindowVisibleDisplayFrame(rect);
            // The gap between the window's bottom and the visible frame's bottom, e.g. 1920 − 1200
            // = 720 while a soft keyboard covers the lower part; Abs keeps it non-negative.
            var bottomHeight = Java.Lang.Math.Abs(decorview.Bottom - rect.Bottom);
            return bottomHeight;
        }
    }
}
