/*
 * Shows an exam summary page that, every time it appears, calls Utils.RemovePage with the
 * ConfirmTrainingPage type and then awaits PageAuthorization.Verify. Only when that returns true
 * does it ask a bound ExamSummaryViewModel to load its data.
 */
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Common.AuthorizationVerify;
using MelmeLor.Training.App.Controls;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.ViewModels.MyTraining;
using MelmeLor.Training.App.Views.MyTraining;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.TrainingRecord
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewExamSummaryPage : ContentPage
    {
        public ViewExamSummaryPage()
        {
            InitializeComponent();
            // Applies the iOS safe-area insets so content stays clear of the status bar and screen
            // edges.
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            Utils.RemovePage(typeof(ConfirmTrainingPage));
            if (await PageAuthorization.Verify())
            {
                // If the binding context is null or of another type, no data is loaded and no
                // error is raised.
                if (BindingContext is ExamSummaryViewModel viewModel)
                {
                    await viewModel.InitData();
                }
            }
        }
    }
}
