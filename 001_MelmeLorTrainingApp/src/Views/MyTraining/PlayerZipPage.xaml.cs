/*
 * Shows a full-screen player page whose work is done by a bound PlayerZipViewModel: appearing
 * starts it with InitData and disappearing stops it with PlayerEnd, each only after
 * PageAuthorization.Verify succeeds. While the page is visible the screen stays awake and the
 * Shell nav bar is hidden.
 */
using System;

using MelmeLor.Training.App.Common.AuthorizationVerify;
using MelmeLor.Training.App.ViewModels.MyTraining;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.MyTraining
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayerZipPage : ContentPage
    {
        public PlayerZipPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            Xamarin.Essentials.DeviceDisplay.KeepScreenOn = true;
            SetValue(Shell.NavBarIsVisibleProperty, false);
            // Sends 0 on "direction" before the authorization check; OnDisappearing sends 1.
            MessagingCenter.Send<string, int>("direction", "indext", 0);
            if (await PageAuthorization.Verify())
            {
                // If BindingContext is null or another type, initialization is silently skipped.
                if (BindingContext is PlayerZipViewModel vm)
                {
                    await vm.InitData();
                }
            }
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            Xamarin.Essentials.DeviceDisplay.KeepScreenOn = false;
            if (await PageAuthorization.Verify())
            {
                if (BindingContext is PlayerZipViewModel vm)
                {
                    await vm.PlayerEnd();
                }
            }

            // Sent whether or not verification passed, after PlayerEnd completes.
            MessagingCenter.Send<string, int>("direction", "indext", 1);
        }

        private void Button_OnClicked(object sender, EventArgs e)
        {
            // Popping the page triggers OnDisappearing, which ends playback.
            Navigation.PopAsync();
        }
    }
}
