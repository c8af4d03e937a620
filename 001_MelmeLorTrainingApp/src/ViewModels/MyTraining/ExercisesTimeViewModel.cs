/*
 * Runs a timed exercise: answers are collected in ResponseResult, and StartCountDown counts down
 * once per second. Stop pauses the countdown while an alert is open, and TimeRuning ends it. The
 * result goes to AppShell through MessagingCenter under COUNT_DOWN_TIME_FLAG: "ok" when answers
 * are submitted, and "cancel" after the time runs out once the alert is closed.
 */
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Models;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MelmeLor.Training.App.ViewModels.MyTraining
{
    public class ExercisesTimeViewModel : BaseViewModel
    {
        private int _countDown;

        public ExercisesTimeViewModel()
        {
            ResponseResult = new List<KeyValuePair<long,string>>();

            this.OnSubmitCommand = new Command(this.OnSubmit);
        }

        public bool TimeRuning { get; set; }
        public bool Stop { get; set; }
        private ExercisesTimeDataModel _dataModel;
        public ExercisesTimeDataModel DataModel {
            get {
                return _dataModel;
            }
            set
            {
                SetProperty(ref _dataModel,value);
            }
        }
        public List<KeyValuePair<long,string>> ResponseResult { get; set; }
        public int CountDown 
        {
            get { return _countDown; }
            set
            {
                SetProperty(ref _countDown, value);
            }
        }

        public Command OnSubmitCommand { get; set; }

        void OnSubmit()
        {
            if (ResponseResult.Count == 0)
            {
                Stop = true;
                ShowAlertMessage(new DisplayAlertArgs("问题未回答完毕！",(a)=> { Stop = false; }));
                return;
            }
            // Only counts are compared, and a list allows repeated keys, so two entries for one
            // question count as two answers. DataModel must be set by this point.
            if (ResponseResult.Count != DataModel.ExercisesQuestions.Count)
            {
                // Stop pauses the timer while the alert is open. The callback clears it, and
                // counting resumes from the same value because current does not advance while
                // paused.
                Stop = true;
                ShowAlertMessage(new DisplayAlertArgs("问题未回答完毕！", (a) => { Stop = false; }));
                return;
            }
            this.TimeRuning = false;
            MessagingCenter.Send<AppShell, string>((AppShell)Application.Current.MainPage, MessagingCenterNames.COUNT_DOWN_TIME_FLAG,"ok");
        }
        public void StartCountDown(int total)
        {
            TimeRuning = true;
            // On tick n the displayed value is total minus (n minus 1). With total 60, the first
            // tick shows 60 and tick 61 shows 0, which ends the timer; with total 0 the first tick
            // times out.
            int current = 0;

            Device.StartTimer(new System.TimeSpan(0, 0, 0, 1, 0), () =>
            {
                // Once OnSubmit has cleared TimeRuning, the next tick ends the timer without
                // counting down, so a submission in the last second does not also time out.
                if (!TimeRuning)
                    return false;

                // Returning true keeps the timer alive without counting.
                if (Stop)
                    return true;

                CountDown = total - current;
                current++;
                if (CountDown <= 0)
                {
                    // Cleared before the alert so the return below stops the timer at once.
                    TimeRuning = false;
                    ShowAlertMessage(new DisplayAlertArgs("未能在规定时间内回答问题，本次学习无效。",(b)=> {
                        MessagingCenter.Send<AppShell, string>((AppShell)Application.Current.MainPage, MessagingCenterNames.COUNT_DOWN_TIME_FLAG,"cancel");
                    }));
                }
                // Returning false stops Device.StartTimer.
                return TimeRuning;
            });
        }
    }
}
