/*
 * Page that, on each appearance, awaits PageAuthorization.Verify and, only when it returns true,
 * awaits InitData on its bound TrainingRecordLearningViewModel.
 */
using System;
using MelmeLor.Training.App.Common.AuthorizationVerify;
using MelmeLor.Training.App.ViewModels.TrainingRecord;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.TrainingRecord
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrainingRecordLearningPage : ContentPage
    {
        public TrainingRecordLearningPage()
        {
            InitializeComponent();
            // On iOS, keeps the page content inside the device's safe area.
            On<iOS>().SetUseSafeArea(true);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (await PageAuthorization.Verify())
            {
                // A null BindingContext or one of another type skips loading.
                var vm = BindingContext as TrainingRecordLearningViewModel;
                if (vm != null)
                {
                    // Runs on every appearance, not only the first.
                    await vm.InitData();
                }
            }
        }
    }
}
