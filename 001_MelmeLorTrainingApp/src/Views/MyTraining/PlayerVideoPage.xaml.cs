/*
 * Drives the video lesson screen: it plays a training record's video, reports progress to its
 * PlayerVideoViewModel and stops playback at timed checkpoints to show a quiz or camera popup. The
 * player's TimeElapsed, PlayerStateChanged and Paused events carry control flow, and the fields
 * timeUpdate, currentTime, handSuccess and popTimes carry state between them. A MessagingCenter
 * reply from a popup resumes playback or closes every popup. Showing the page copies the record
 * into the view model and loads it, and hiding it pauses the video and ends the play session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Common.AuthorizationVerify;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.ViewModels.MyTraining;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Octane.Xamarin.Forms.VideoPlayer.Constants;

namespace MelmeLor.Training.App.Views.MyTraining
{
    public class PdfPageItem
    {
        public int PageNumber { get; set; }
        public bool Completed { get; set; }
    }
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayerVideoPage
    {
        /// <summary>
        /// Counts TimeElapsed ticks; the view model is sent the position on every tenth tick, then
        /// the count goes back to zero.
        /// </summary>
        private int timeUpdate = 0;
        /// <summary>
        /// Whole seconds at the last pause, rounded up, so a pause at 12.3 s stores 13; it stays
        /// zero until the first pause.
        /// </summary>
        private int currentTime = 0;
        private TrainingRecordDataModel _model;
        /// <summary>
        /// False while a checkpoint popup is open or after it was cancelled, so a Playing state in
        /// that time does not seek or prompt.
        /// </summary>
        private bool handSuccess = true;
        /// <summary>
        /// Chains to the parameterless constructor so the player events and message subscription
        /// are wired before the record is stored.
        /// </summary>
        public PlayerVideoPage(TrainingRecordDataModel model) : this()
        {
            this._model = model;
        }

        /// <summary>
        /// Trigger seconds already handled, so each checkpoint opens its popup at most once for
        /// this page instance.
        /// </summary>
        private List<int> popTimes = new List<int>();

        public PlayerVideoPage()
        {
            InitializeComponent();

            // Sets a one-second tick, which the ten-tick progress report and the per-second
            // checkpoint lookup both rely on.
            VideoElement.TimeElapsedInterval = 1;
            VideoElement.TimeElapsed += VideoElement_TimeElapsed;
            VideoElement.PlayerStateChanged += VideoElement_PlayerStateChanged;
            VideoElement.Paused += VideoElement_Paused;

            // Removes any earlier subscription for the same subscriber and message first, so a new
            // page does not stack a second handler.
            MessagingCenter.Unsubscribe<AppShell, string>(Application.Current.MainPage, MessagingCenterNames.COUNT_DOWN_TIME_FLAG);
            MessagingCenter.Subscribe<AppShell, string>(Application.Current.MainPage, MessagingCenterNames.COUNT_DOWN_TIME_FLAG, async (sender, args) =>
            {
                // An "ok" reply closes the top popup and resumes; "cancel" closes all popups and
                // leaves the video paused.
                if (args == "ok")
                {
                    handSuccess = true;
                    await PopupNavigation.Instance.PopAsync(true);
                    VideoElement.Play();
                }

                if (args == "cancel")
                {
                    handSuccess = false;
                    await PopupNavigation.Instance.PopAllAsync(true);
                }

                await Task.CompletedTask;
            });
        }

        private void VideoElement_Paused(object sender, Octane.Xamarin.Forms.VideoPlayer.Events.VideoPlayerEventArgs e)
        {
            // Rounding up means resuming can land up to a second after the true pause point.
            currentTime = (int)Math.Ceiling(e.CurrentTime.TotalSeconds);
        }

        /// <summary>
        /// 视频状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void VideoElement_PlayerStateChanged(object sender, Octane.Xamarin.Forms.VideoPlayer.Events.VideoPlayerStateChangedEventArgs e)
        {
            if (e.CurrentState == PlayerState.Playing)
            {
                var model = BindingContext as PlayerVideoViewModel;
                if (model != null)
                {
                    // Playback has really started here, so the loading indicator can be closed.
                    model.CloseLoading();

                    if (handSuccess)
                    {
                        // Prompts only when no full run is recorded, an earlier position exists
                        // and nothing was paused yet in this page; the true choice restarts at
                        // zero, the false one seeks to the stored position.
                        if (model.ReadyDataModel.BeginToEndCount == 0 && model.ReadyDataModel.PrevPlayTime > 0 && currentTime == 0)
                        {
                            model.ShowAlertMessage(new DisplayAlertArgs("系统检测到该资源上次没有观看结束，请选择？", "重新观看", "继续观看",
                                (b) =>
                                {
                                    if (b)
                                    {
                                        VideoElement.Seek(0);
                                        VideoElement.Play();
                                    }
                                    else
                                    {
                                        VideoElement.Seek((int)model.ReadyDataModel.PrevPlayTime);
                                        VideoElement.Play();
                                    }
                                }));
                        }
                        else
                        {
                            // Otherwise playback resumes at the last pause point, or at zero if
                            // never paused.
                            VideoElement.Seek(currentTime);
                            VideoElement.Play();
                        }
                    }
                    // Player controls stay hidden until BeginToEndCount is above zero.
                    VideoElement.DisplayControls = model.ReadyDataModel.BeginToEndCount > 0;
                }
            }
            else if (e.CurrentState == PlayerState.Completed)
            {
                if (BindingContext is PlayerVideoViewModel model)
                    await model.VideoPlayEnd(async (b) =>
                    {
                        // A true result replays from the start with controls visible; on Android
                        // the player is paused and set to zero before Play.
                        if (b)
                        {
                            VideoElement.DisplayControls = true;
                            if (Device.RuntimePlatform == Device.Android)
                            {
                                VideoElement.Pause();
                                VideoElement.Seek(0);
                            }

                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                VideoElement.Seek(0 - currentTime);
                            }
                            VideoElement.Play();
                        }
                        else
                        {
                            // A false result stops and closes all popups.
                            VideoElement.Pause();
                            await PopupNavigation.Instance.PopAllAsync(true);
                        }
                    });
            }
        }

        /// <summary>
        /// 视频运行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void VideoElement_TimeElapsed(object sender, Octane.Xamarin.Forms.VideoPlayer.Events.VideoPlayerEventArgs e)
        {
            timeUpdate++;
            if (BindingContext is PlayerVideoViewModel model)
            {
                // Example: ticks 1 to 9 only count; tick 10 reports VideoElement.CurrentTime and
                // resets the counter.
                if (timeUpdate >= 10)
                {
                    timeUpdate = 0;
                    await model.VideoUpdateTime(VideoElement.CurrentTime.TotalSeconds);
                }

                // Whole seconds without days or fractions, so 1:02:05 gives 3600 + 120 + 5 = 3725,
                // which must equal TriggerTime exactly.
                var time = (e.CurrentTime.Hours * 60 * 60) + (e.CurrentTime.Minutes * 60) + e.CurrentTime.Seconds;

                ExercisesTimeDataModel exerc = model.ReadyDataModel.ExercisesTimes.FirstOrDefault(a => a.TriggerTime == time);
                // Checkpoints fire only while BeginToEndCount is zero and the second is not yet in
                // popTimes.
                if (exerc != null && !popTimes.Exists(a => a == time) && model.ReadyDataModel.BeginToEndCount == 0)
                {
                    popTimes.Add(time);
                    exerc.LearningRecordId = model.ReadyDataModel.LearningRecordId;
                    // Type 1 opens the question popup only when it has questions; type 2 opens the
                    // camera popup; both pause and clear handSuccess first.
                    if (exerc.PointType == 1 && exerc.ExercisesQuestions.Count > 0)
                    {
                        VideoElement.Pause();
                        handSuccess = false;
                        await PopupNavigation.Instance.PushAsync(new ExercisesTimePage(exerc));
                    }
                    if (exerc.PointType == 2)
                    {
                        VideoElement.Pause();
                        handSuccess = false;
                        await PopupNavigation.Instance.PushAsync(new CameraPage(exerc));
                    }
                }
            }
        }



        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The screen is kept on during playback and released in OnDisappearing.
            DeviceDisplay.KeepScreenOn = true;

            if (await PageAuthorization.Verify())
            {
                if (BindingContext is PlayerVideoViewModel model)
                {
                    // Uses the record given to the model constructor; InitData runs only after the
                    // fields are set.
                    model.Id = _model.Id;
                    model.PlanId = _model.TrainingPlanId;
                    model.UserId = _model.UserId;
                    model.File = _model.FilePath;
                    await model.InitData();
                }
            }
            if (Device.RuntimePlatform == Device.Android)
            {
                // On Android sends 0 here and 1 in OnDisappearing on the same message.
                MessagingCenter.Send("direction", "indext", 0);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }
        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            DeviceDisplay.KeepScreenOn = false;
            VideoElement.Pause();
            if (BindingContext is PlayerVideoViewModel model)
            {
                // The video is paused before EndPlay is awaited.
                await model.EndPlay();
            }
            if (Device.RuntimePlatform == Device.Android)
            {
                MessagingCenter.Send("direction", "indext", 1);
            }
        }

        private async void Button_OnClicked(object sender, EventArgs e)
        {
            // Stops playback and closes every open popup.
            VideoElement.Pause();
            await PopupNavigation.Instance.PopAllAsync(true);
        }
    }
}
