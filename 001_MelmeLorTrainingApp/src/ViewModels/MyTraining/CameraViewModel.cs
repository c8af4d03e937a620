/*
 * Runs a timed photo check during training: StartCountDown lowers CountDown once a second from the
 * model's StopTime, OnCamera pauses the countdown and opens the camera, and a taken photo is
 * posted to the snapshot endpoint as a base64 JPEG data URI. The timer callback and the commands
 * share two flags: stopTime pauses ticking and endTime ends the timer. A finished attempt sends
 * COUNT_DOWN_TIME_FLAG to the AppShell main page. It sends "ok" after a capture and "cancel" after
 * a time-out, OnCancel or a capture failure.
 */
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.Views;
using Rg.Plugins.Popup.Services;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelmeLor.Training.App.ViewModels.MyTraining
{
    public class CameraViewModel : BaseViewModel
    {
        /// <summary>
        /// Seconds left, lowered by one on each timer tick.
        /// </summary>
        private int _countDown;
        private ExercisesTimeDataModel _model;
        public bool endTime = false;
        /// <summary>
        /// While true, ticks keep the timer alive but skip the decrement, so time spent on the
        /// permission popup or camera is not counted.
        /// </summary>
        private bool stopTime = false;

        public CameraViewModel()
        {
        }

        public CameraViewModel(ExercisesTimeDataModel model) : this()
        {
            DataModel = model;

            // StartCountDown must be called separately to begin ticking.
            CountDown = model.StopTime;

            OnCamera = new Command(async () =>
            {
                stopTime = true;

                PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Camera>();

                // Only Android without a granted permission goes through the popup; otherwise
                // capture starts at once, and Capture reports any failure.
                if (status != PermissionStatus.Granted && Device.RuntimePlatform == Device.Android)
                {
                    await PopupNavigation.Instance.PushAsync(new PermissionSpecification(async () =>
                    {
                        Capture();
                    }, () =>
                    {
                        // Declining resumes the countdown rather than ending the attempt.
                        stopTime = false;
                    }));
                }
                else
                {
                    Capture();
                }
            });

            OnCancel = new Command(() =>
              {
                  // Set before the alert, so the timer stops at its next tick.
                  endTime = true;

                  ShowAlertMessage(new DisplayAlertArgs("未能在规定时间内完成拍照，本次学习无效。", (b) =>
                  {
                      // The cast requires the main page to be an AppShell.
                      MessagingCenter.Send((AppShell)Application.Current.MainPage, MessagingCenterNames.COUNT_DOWN_TIME_FLAG, "cancel");
                  }));
              });
        }

        public ExercisesTimeDataModel DataModel { get { return _model; } set { SetProperty(ref _model, value); } }

        public int CountDown { get { return _countDown; } set { SetProperty(ref _countDown, value); } }

        public Command OnCamera { get; set; }

        public Command OnCancel { get; set; }

        public void StartCountDown()
        {
            // The callback repeats every second until it returns false. With StopTime 3 the ticks
            // give 2, 1 and 0, and the third tick shows the time-out alert and stops the timer.
            Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
            {
                if (endTime) return false;

                // Returning true while paused keeps the timer running without using up time.
                if (stopTime) return true;

                CountDown--;

                if (CountDown <= 0)
                {
                    ShowAlertMessage(new DisplayAlertArgs("未能在规定时间内完成拍照，本次学习无效。", (b) =>
                    {
                        endTime = true;
                        MessagingCenter.Send((AppShell)Application.Current.MainPage, MessagingCenterNames.COUNT_DOWN_TIME_FLAG, "cancel");
                    }));
                }

                // endTime is set only when the alert callback runs; returning false is what stops
                // ticking here.
                return CountDown > 0;
            });
        }

        private async void Capture()
        {
            // Devices without capture support end the attempt with the no-camera alert.
            if (MediaPicker.IsCaptureSupported)
            {
                try
                {
                    var photo = await MediaPicker.CapturePhotoAsync();

                    if (photo != null)
                    {
                        using var stream = await photo.OpenReadAsync();

                        using (MemoryStream memory = new MemoryStream())
                        {
                            stream.CopyTo(memory);

                            var str = Convert.ToBase64String(memory.ToArray());

                            await SaveCapture(str);
                        }
                    }
                    else
                    {
                        // No photo was returned, so the countdown resumes and the user can try
                        // again before time runs out.
                        stopTime = false;
                    }
                }
                catch (Exception)
                {
                    // Exceptions from taking or reading the photo land here; SaveCapture handles
                    // its own.
                    ShowAlertMessage(new DisplayAlertArgs("没有获取相机使用权限，本次学习终止。",
                        (b) =>
                    {
                        endTime = true;
                        MessagingCenter.Send((AppShell)Application.Current.MainPage, MessagingCenterNames.COUNT_DOWN_TIME_FLAG, "cancel");
                    }));
                }
            }
            else
            {
                ShowAlertMessage(new DisplayAlertArgs("没有检测到摄像头，本次学习终止。", (b) =>
                {
                    endTime = true;
                    MessagingCenter.Send((AppShell)Application.Current.MainPage, MessagingCenterNames.COUNT_DOWN_TIME_FLAG, "cancel");
                }));
            }
        }

        public async Task SaveCapture(string image)
        {
            try
            {
                stopTime = false;

                endTime = true;

                // Sent before the upload, so the page hears "ok" whatever the POST returns; a POST
                // failure only reaches ShowExceptionMessage.
                MessagingCenter.Send((AppShell)Application.Current.MainPage, MessagingCenterNames.COUNT_DOWN_TIME_FLAG, "ok");

                var result = await WebApiClient.POST<string>("/api/service/saveSnapshot", new RestSharp.JsonParameter("LearningRecordId", DataModel.LearningRecordId), new RestSharp.JsonParameter("Data", "data:image/jpeg;base64," + image));
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(ex);
            }
            finally
            {
                await Task.CompletedTask;
            }
        }
    }
}
