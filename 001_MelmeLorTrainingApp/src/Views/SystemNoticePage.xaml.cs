/*
 * Code-behind for a page that enables the iOS safe area when built and asks its notice view model
 * to load data on every appearance.
 */
using System;

using Xamarin.Forms;

namespace MelmeLor.Training.App.Views {
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SystemNoticePage : ContentPage {

        public SystemNoticePage()
        {
            InitializeComponent();
            // Keeps content inside the iOS safe area, clear of the status bar and notch.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Loading is skipped if no view model of this type is bound.
            if (this.BindingContext is ViewModels.SystemNoticeViewModel vm)
            {
                await vm.InitData();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
