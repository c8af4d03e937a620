/*
 * Displays a training-record test-case page that keeps its content inside the iOS safe area and,
 * each time it appears, loads its view model's data only after page authorization succeeds.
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
    public partial class TrainingRecordTestCasePage : ContentPage
    {
        public TrainingRecordTestCasePage()
        {
            InitializeComponent();

            On<iOS>().SetUseSafeArea(true);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Data is loaded only when verification returns true.
            if (await PageAuthorization.Verify())
            {
                // Loading is skipped when the BindingContext is null or another type.
                if (BindingContext is TrainingRecordTestCaseViewModel viewModel)
                {
                    await viewModel.InitData();
                }
            }
        }
    }
}
