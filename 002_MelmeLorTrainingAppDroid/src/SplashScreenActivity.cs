/*
 * Launcher activity drawn with the splash theme that waits one second, then starts MainActivity
 * and finishes itself; NoHistory keeps it off the back stack.
 */
using System;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Util;
using Android.Runtime;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Droid
{
    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true, Icon ="@drawable/AppIcon")]
    public class SplashScreenActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Runs on the UI thread, so the splash theme stays visible during the pause.
            Thread.Sleep(1000);

            StartActivity(GetMainActivityType());
            Finish();
        }

        protected Type GetMainActivityType()
        {
            return typeof(MainActivity);
        }
    }
}
