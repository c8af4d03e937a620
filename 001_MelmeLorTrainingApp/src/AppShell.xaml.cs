/*
 * Sets up the app's Shell. It registers the routes for the pages opened by name, holds the
 * stopwatch used to time token refreshes, and subscribes the shell to the global alert message. A
 * sender publishes DisplayAlertArgs under GLOBAL_MESSAGE_FLAG with an AppShell as sender. The
 * shell then shows the alert and reports the user's choice through OnCompleted.
 */
using System.Diagnostics;
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Views;
using MelmeLor.Training.App.Views.MyTraining;
using MelmeLor.Training.App.Views.TrainingRecord;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : Shell
    {
        /// <summary>
        /// Time since the last token refresh; PageAuthorization refreshes at most once a minute.
        /// </summary>
        public static Stopwatch RefreshStopwatch { get; } = Stopwatch.StartNew();

        public AppShell()
        {
            InitializeComponent();

            // Each page opened with a relative route, such as GoToAsync(nameof(MyTrainingPage)),
            // needs a registration here; the route name is the page's type name.
            Routing.RegisterRoute(nameof(SystemNoticePage), typeof(SystemNoticePage));
            Routing.RegisterRoute(nameof(NoticeDetailsPage), typeof(NoticeDetailsPage));
            Routing.RegisterRoute(nameof(MyTrainingPage), typeof(MyTrainingPage));
            Routing.RegisterRoute(nameof(ConfirmTrainingPage), typeof(ConfirmTrainingPage));
            Routing.RegisterRoute(nameof(ExamSummaryPage), typeof(ExamSummaryPage));
            Routing.RegisterRoute(nameof(PlayerPDFPage), typeof(PlayerPDFPage));
            Routing.RegisterRoute(nameof(PlayerZipPage), typeof(PlayerZipPage));
            Routing.RegisterRoute(nameof(TestExamPage), typeof(TestExamPage));
            Routing.RegisterRoute(nameof(TrainingRecordDetailPage), typeof(TrainingRecordDetailPage));
            Routing.RegisterRoute(nameof(TrainingRecordTestCasePage), typeof(TrainingRecordTestCasePage));
            Routing.RegisterRoute(nameof(TrainingRecordLearningPage), typeof(TrainingRecordLearningPage));
            Routing.RegisterRoute(nameof(TrainingRecordViewTestCasePage), typeof(TrainingRecordViewTestCasePage));
            Routing.RegisterRoute(nameof(ViewCertificatePage), typeof(ViewCertificatePage));
            Routing.RegisterRoute(nameof(ViewExamSummaryPage), typeof(ViewExamSummaryPage));

            // Every view model shows its alerts through this message, with the shell as sender.
            MessagingCenter.Subscribe<AppShell, DisplayAlertArgs>(this, MessagingCenterNames.GLOBAL_MESSAGE_FLAG, (sender, args) =>
            {
                // The message can arrive from any thread, but DisplayAlert must run on the UI
                // thread, so the alert is marshalled there.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // With no cancel text only one button shows, so OnCompleted gets true once the
                    // alert is dismissed.
                    if (string.IsNullOrEmpty(args.ButtonCancel))
                    {
                        await DisplayAlert(args.Title, args.Message, args.ButtonAccept);
                        args.OnCompleted?.Invoke(true);
                    }
                    else
                    {
                        // With a cancel button, OnCompleted gets true for accept and false for
                        // cancel.
                        args.OnCompleted?.Invoke(await DisplayAlert(args.Title, args.Message, args.ButtonAccept, args.ButtonCancel));
                    }
                });
            });
        }
    }
}
