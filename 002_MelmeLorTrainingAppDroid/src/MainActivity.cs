using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MelmeLor.Training.App.Droid
{
    [Activity(Label = "MelmeLor Training", Icon = "@drawable/AppIcon", Theme = "@style/Theme.Splash")]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// The running activity, for the services that need its window.
        /// </summary>
        public static Activity ActivityInstance { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ActivityInstance = this;

            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());

            // The players send "indext" 0 (landscape) when they come up and 1 (portrait) when they go.
            MessagingCenter.Subscribe<string, int>(this, "indext", (sender, index) => RequestedOrientation = (ScreenOrientation)index);
        }
    }
}
