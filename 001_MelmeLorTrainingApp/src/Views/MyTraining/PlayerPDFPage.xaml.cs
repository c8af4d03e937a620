/*
 * Shows a locked PDF for a training session and runs a one-second countdown from the required
 * reading minutes, pausing it while exercise or camera popups raised at set ticks are open. When
 * the document loads, the summary text is filled, the countdown starts, the viewer jumps to the
 * saved page, and a five-second poll sends progress about every 45 seconds or reports the end once
 * the countdown finishes. A messaging-center handler resumes after a popup answers "ok", or closes
 * all popups and navigates back on "cancel". The flags stopState, endTime, countdownEnd and
 * polling are shared by both timers and the page lifecycle.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Common.AuthorizationVerify;
using MelmeLor.Training.App.ViewModels.MyTraining;
using MelmeLor.Training.App.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;

namespace MelmeLor.Training.App.Views.MyTraining
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayerPDFPage : ContentPage
    {
        /// <summary>
        /// Slots: {0} page count, {1} required minutes, {2} previous viewing time as hours, minutes
        /// and seconds.
        /// </summary>
        private const string SummaryInfoTemplate = "当前文档共计 {0} 页，规定观看时间为 {1} 分钟。上次观看时长为 {2} 。";
        /// <summary>
        /// True while a popup is open; the countdown then moves its deadline forward each tick so
        /// paused time is not counted.
        /// </summary>
        bool stopState = false;
        /// <summary>
        /// Counts unpaused countdown ticks and is matched against each exercise point's
        /// TriggerTime.
        /// </summary>
        int time = 0;
        // 倒计时结束
        bool countdownEnd = false;
        // 结束倒计时任务
        bool endTime = false;

        public PlayerPDFPage()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<iOS>(), true);

            // 文档加载完毕执行
            pdfViewerControl.DocumentLoaded += PdfViewerControl_DocumentLoaded;

            // 设置PDF只读
            pdfViewerControl.AnnotationSettings.IsLocked = true;

            Stopwatch = new Stopwatch();
            // Unsubscribing first keeps only one handler, since every new page subscribes with the
            // same MainPage subscriber and message. The subscription is left to the next player
            // page to replace: removing it later, by subscriber and message, would remove that
            // page's.
            MessagingCenter.Unsubscribe<AppShell, string>(Application.Current.MainPage, MessagingCenterNames.COUNT_DOWN_TIME_FLAG);
            MessagingCenter.Subscribe<AppShell, string>(Application.Current.MainPage, MessagingCenterNames.COUNT_DOWN_TIME_FLAG, async (sender, args) =>
            {
                if (args == "ok")
                {
                    stopState = false;
                    await PopupNavigation.Instance.PopAsync(true);
                }
                if(args == "cancel")
                {
                    stopState = false;
                    // Stops the countdown timer on its next tick before the page is popped.
                    endTime = true;
                    await PopupNavigation.Instance.PopAllAsync(true);

                   await Shell.Current.GoToAsync("..");
                }

                await Task.CompletedTask;
            });
        }
        /// <summary>
        /// Started with the countdown and stopped on disappearing; its seconds plus PrevPlayTime
        /// form the progress sent to the server.
        /// </summary>
        Stopwatch Stopwatch { get; }

        private void SetSummaryInfo()
        {
            if (BindingContext is PlayerPDFViewModel dataModel)
            {
                // PrevPlayTime is in seconds, so 3725 becomes 1时2分5秒.
                var prevPlayTimeSpan = new TimeSpan(0, 0, dataModel.PlayPdfDataModel.PrevPlayTime);
                dataModel.SummaryInfo = string.Format(SummaryInfoTemplate, pdfViewerControl.PageCount, dataModel.PlayPdfDataModel.ReadDuration, $"{prevPlayTimeSpan.Hours}时{prevPlayTimeSpan.Minutes}分{prevPlayTimeSpan.Seconds}秒");
            }
        }


        private void StartCountdown()
        {
            var dataModel = BindingContext as PlayerPDFViewModel;
            if (dataModel != null && dataModel.PlayPdfDataModel != null)
            {
                // With a positive BeginToEndCount the countdown is hidden and not started, so
                // countdownEnd stays false and the poll only sends progress updates.
                if(dataModel.PlayPdfDataModel.BeginToEndCount > 0)
                {
                    dataModel.ShowCountdown = false;
                    return;
                }

                dataModel.ShowCountdown = true;
                Stopwatch.Start();
                // ReadDuration is in minutes: 10 gives a 600-second deadline; a negative value
                // clamps to 0, ending the countdown on its first tick.
                var second = dataModel.PlayPdfDataModel.ReadDuration * 60;
                if(second < 0)
                {
                    second = 0;
                }
                DateTime dt = DateTime.Now.AddSeconds(second);
                Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
                {
                    if (endTime)
                    {
                        return false;
                    }
                    if (stopState)
                    {
                        // Pushing the deadline one second per paused tick keeps the remaining time
                        // fixed while a popup is open.
                        dt = dt.AddSeconds(1);
                        return true;
                    }

                    // time starts at 0 and grows only on unpaused ticks, so a point with
                    // TriggerTime 30 fires on the 31st unpaused tick.
                    var exercisesTime = dataModel.PlayPdfDataModel.ExercisesTimes.FirstOrDefault(a => a.TriggerTime == time);
                    if(exercisesTime!=null)
                    {
                        exercisesTime.LearningRecordId = dataModel.PlayPdfDataModel.LearningRecordId;
                        // Type 1 opens exercises only when questions exist, type 2 opens the
                        // camera; both pause until the "ok" or "cancel" message.
                        if (exercisesTime.PointType == 1 && exercisesTime.ExercisesQuestions.Count > 0)
                        {
                            stopState = true; 
                            PopupNavigation.Instance.PushAsync(new ExercisesTimePage(exercisesTime), true);
                        }
                        if (exercisesTime.PointType == 2)
                        {
                            stopState = true;
                            PopupNavigation.Instance.PushAsync(new CameraPage(exercisesTime), true);
                        }
                    }

                    var res = dt - DateTime.Now;
                    if (res.TotalSeconds >= 0)
                    {
                        dataModel.Countdown = res.Hours.ToString().PadLeft(2, '0') + ":" +
                                              res.Minutes.ToString().PadLeft(2, '0') + ":" +
                                              res.Seconds.ToString().PadLeft(2, '0');
                    }

                    // Read by the five-second poll in PdfViewerControl_DocumentLoaded to send
                    // PlayPdfEnd.
                    countdownEnd = res.TotalSeconds <= 0;
                    time++;
                    // Returning false stops the timer once the deadline is reached.
                    return res.TotalSeconds > 0;
                });
            }
        }

        /// <summary>
        /// Seconds since the last progress update, in steps of 5.
        /// </summary>
        long timeUpdate;
        bool polling = true;
        private void PdfViewerControl_DocumentLoaded(object sender, EventArgs args)
        {
            var dataModel = BindingContext as PlayerPDFViewModel;
            if (dataModel != null)
            {
                SetSummaryInfo();
                StartCountdown();
                if (dataModel.PlayPdfDataModel.PdfPageIndex > 1)
                {
                    pdfViewerControl.GoToPage(dataModel.PlayPdfDataModel.PdfPageIndex);
                }

                Device.StartTimer(TimeSpan.FromMilliseconds(5000), () =>
                {
                    if (endTime) return false;
                    // The async work runs later on the main thread, so a polling change made here
                    // is seen by the next tick's return value.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Nine ticks of 5 seconds reach 45; once the countdown has ended, the end
                        // report takes precedence over progress updates.
                        timeUpdate = timeUpdate + 5;
                        if (countdownEnd && polling)
                        {
                            await dataModel.PlayPdfEnd();
                            polling = false;
                        }
                        else if (timeUpdate >= 45)
                        {
                            timeUpdate = 0;
                            // Total seconds = elapsed plus previous, e.g. 120 + 300 = 420, sent
                            // with the current page number.
                            await dataModel.UpdatePlayProgress((int)(Stopwatch.ElapsedMilliseconds / 1000 + dataModel.PlayPdfDataModel.PrevPlayTime), pdfViewerControl.PageNumber);
                        }
                    });

                    return polling;
                });
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            DeviceDisplay.KeepScreenOn = true;
            // Data is loaded only when authorization verifies.
            if (await PageAuthorization.Verify())
            {
                if (BindingContext is PlayerPDFViewModel dataModel)
                {
                    await dataModel.InitData();
                }
            }
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();

            DeviceDisplay.KeepScreenOn = false;

            // Both flags make the poll and countdown timers return false on their next tick.
            polling = false;
            endTime = true;
            Stopwatch.Stop();
            if (BindingContext is PlayerPDFViewModel dataModel)
            {
                await dataModel.EndPlay();
            }
            // On Android the input stream is disposed, the viewer unloaded and a collection forced
            // to release the document.
            if (Device.RuntimePlatform == Device.Android)
            {
                // 卸载文档
                pdfViewerControl.InputFileStream?.Dispose();
                pdfViewerControl.Unload();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }
    }
}
