// Launches the app on the Android stand-in, as the launcher icon does on a phone, and prints the
// page that comes up. Start the server stand-in first and point the app at it (see README.md).
using System;
using System.Threading;
using Xamarin.Forms;

var device = Android.Device.Launch(typeof(MelmeLor.Training.App.Droid.MainActivity).Assembly);
Page page = null;
for (var i = 0; i < 100 && page == null; i++)
{
    Thread.Sleep(100);
    device.MainLoop.Send(() => page = Shell.Current?.CurrentPage);
}
Console.WriteLine(page == null ? "no page is up" : "page up: " + page.GetType().Name);
