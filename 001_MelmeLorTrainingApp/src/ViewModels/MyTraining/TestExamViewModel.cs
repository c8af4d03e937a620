/*
 * Runs an online exam screen. Shell navigation supplies ExamRecordId and TrainingRecordId, and
 * then InitData loads the question groups, drops the empty ones, shows the first question and
 * starts a countdown when the training material sets a quiz time. PrevPager, NextPager and
 * GoToItem share one cursor (GroupIndex, ItemIndex). Each move updates Title, ItemIndexOrder and
 * ExamData and refreshes the Prev/Next enabled state. The exam is submitted after a confirmation
 * alert, or without one when the countdown expires. Submission posts the exam record id and pushes
 * a pass page or a fail page depending on the result.
 */
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.Views.MyTraining;
using RestSharp;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelmeLor.Training.App.ViewModels.MyTraining
{
    /// <summary>
    /// Shell fills these two properties from navigation query parameters with the same names.
    /// InitData and SubmitExam read them, so they must be set before InitData runs.
    /// </summary>
    [QueryProperty(nameof(ExamRecordId), nameof(ExamRecordId))]
    [QueryProperty(nameof(TrainingRecordId), nameof(TrainingRecordId))]
    public class TestExamViewModel : BaseViewModel
    {
        private ExamDataModel _examData;
        private ObservableCollection<ExamGroupDataModel> _groupDataModels;
        private string _itemIndexOrder;
        /// <summary>
        /// Countdown parts, each held as a two-digit string for display.
        /// </summary>
        private string _hours;
        private string _minutes;
        private string _seconds;

        public TestExamViewModel()
        {
            Title = "在线考试";

            // Prev is disabled only at the first question of the first group. While no data is
            // loaded it stays enabled, and PrevPager then simply returns.
            PrevCommand = new Command(OnPrevCommand, () =>
            {
                return GroupDataModels == null || GroupIndex != 0 || ItemIndex != 0;
            });

            // Next is disabled only at the last question of the last group. For example, with
            // groups of 3 and 2 questions it is disabled only at GroupIndex 1, ItemIndex 1.
            NextCommand = new Command(OnNextCommand, () =>
            {
                return GroupDataModels == null || GroupIndex != GroupDataModels.Count - 1 || ItemIndex != GroupDataModels[GroupIndex].Data.Count - 1;
            });

            ShowProgressCommand = new Command(OnShowProgressCommand);
            // Submit's enabled state comes from CheckCompleted, which requires every question to
            // have an answer.
            SubmitCommand = new Command(OnSubmitCommand, CheckCompleted);
            BackButtonCommand = new Command(OnBackButtonCommand);
            ShowCardCommand = new Command<object>(OnShowCardCommand);
            HideCardCommand = new Command<object>(OnHideCardCommand);
            // The timer labels start at "00", so they show zeros when no quiz time applies.
            Hours = "00";
            Minutes = "00";
            Seconds = "00";
        }

        /// <summary>
        /// Slides the layout out by animating its left margin from 0 to 5000 over 100 ms. ShowCard
        /// runs the same animation in reverse.
        /// </summary>
        private void OnHideCardCommand(object layout)
        {
            if (layout is StackLayout stackLayout)
            {
                Animation animation = new Animation(i =>
                {
                    stackLayout.Margin = new Thickness(i, 0, 0, 0);
                }, 0, 5000, Xamarin.Forms.Easing.Linear);
                animation.Commit(stackLayout, "animation1", length: 100);
            }
        }

        private void OnShowCardCommand(object layout)
        {
            if (layout is StackLayout stackLayout)
            {
                Animation animation = new Animation(i =>
                {
                    stackLayout.Margin = new Thickness(i, 0, 0, 0);
                }, 5000, 0, Xamarin.Forms.Easing.Linear);
                animation.Commit(stackLayout, "animation2", length: 100);
            }
        }

        public long ExamRecordId { get; set; }
        public long TrainingRecordId { get; set; }

        public ObservableCollection<ExamGroupDataModel> GroupDataModels
        {
            get => _groupDataModels;
            set => SetProperty(ref _groupDataModels, value);
        }

        /// <summary>
        /// These two indexes are the cursor: GroupIndex selects from GroupDataModels and ItemIndex
        /// selects from that group's Data. They raise no change notification, so the UI sees a move
        /// only through Title, ItemIndexOrder and ExamData.
        /// </summary>
        public int ItemIndex { get; set; }
        public int GroupIndex { get; set; }

        public Command PrevCommand { get; set; }
        public Command NextCommand { get; set; }
        public Command ShowProgressCommand { get; set; }
        public Command SubmitCommand { get; set; }
        public Command BackButtonCommand { get; set; }
        public Command<object> ShowCardCommand { get; set; }
        public Command<object> HideCardCommand { get; set; }

        public ExamDataModel ExamData
        {
            get => _examData;
            set => SetProperty(ref _examData, value);
        }

        /// <summary>
        /// 第几题
        /// </summary>
        public string ItemIndexOrder { get => _itemIndexOrder; set => SetProperty(ref _itemIndexOrder, value); }

        public string Hours { get => _hours; set => SetProperty(ref _hours, value); }
        public string Minutes { get => _minutes; set => SetProperty(ref _minutes, value); }
        public string Seconds { get => _seconds; set => SetProperty(ref _seconds, value); }

        /// <summary>
        /// Set by InitData; its bound material's QuizTime decides whether the countdown runs.
        /// </summary>
        public TrainingRecordDataModel TrainingRecordDataModel { get; set; }

        /// <summary>
        /// While true, the timer callback keeps rescheduling itself. Setting it to false stops the
        /// timer at its next tick.
        /// </summary>
        public bool TimeRuning { get; set; }

        /// <summary>
        /// Asks for confirmation and leaves the exam page only when the user confirms.
        /// </summary>
        private void OnBackButtonCommand()
        {
            var args = new DisplayAlertArgs("你确定要退出考试吗？", "确定", "取消", (isOk) =>
            {
                if (isOk)
                {
                    Shell.Current.Navigation.PopAsync();
                }
            });

            ShowAlertMessage(args);
        }

        private void OnShowProgressCommand(object obj)
        {
            if (obj is SfPopupLayout popup)
            {
                // Anchors the popup to the bottom edge: y = display height minus popup height. The
                // display height is in pixels, so it is divided by the density to get units.
                popup.Show(0, DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density - popup.Height);
            }
        }

        /// <summary>
        /// SubmitExam runs only after the user confirms in the alert.
        /// </summary>
        private void OnSubmitCommand()
        {
            var args = new DisplayAlertArgs("你确定要提交吗？", "确定", "取消", (isOk) =>
            {
                if (isOk)
                {
                    SubmitExam();
                }
            });

            ShowAlertMessage(args);
        }

        /// <summary>
        /// The loading overlay covers the request and is closed in finally, even when the call
        /// fails. The result's IsPass picks which result page is pushed, and both pages receive the
        /// same data.
        /// </summary>
        public async void SubmitExam()
        {
            try
            {
                ShowLoading("试卷提交中...");

                var result = await WebApiClient.POST<SubmitExamDataModel>("/api/service/submitExam", new JsonParameter[]
                {
                    new JsonParameter("examRecordId", ExamRecordId)
                });

                if (result.Data.IsPass)
                {
                    await Shell.Current.Navigation.PushAsync(new TestExamResultTruePage(result.Data));
                }
                else
                {
                    await Shell.Current.Navigation.PushAsync(new TestExamResultFalsePage(result.Data));
                }
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(ex);
            }
            finally
            {
                CloseLoading();
            }
        }

        private void OnNextCommand()
        {
            NextPager();
        }

        private void OnPrevCommand()
        {
            PrevPager();
        }

        public async Task InitData()
        {
            try
            {
                ShowLoading("");

                // Fetches the question groups for ExamRecordId.
                var result = await WebApiClient.POST<List<ExamGroupDataModel>>("/api/service/getExamData", new JsonParameter[]
                {
                    new JsonParameter("examRecordId", ExamRecordId)
                });

                if (result.Data != null)
                {
                    // Removes groups with no questions one at a time until none remain. For
                    // example, groups holding 2, 0 and 0 questions end as one group.
                    do
                    {
                        var item = result.Data.FirstOrDefault(a => !a.Data.Any());

                        if (item != null)
                        {
                            result.Data.Remove(item);
                        }
                    } while (result.Data.Any(a => !a.Data.Any()));

                    IsEmpty = !result.Data.Any();

                    // Renumbers the remaining groups 0..n-1, so the indexes have no gaps after
                    // removal.
                    int i = 0;
                    foreach (var item in result.Data)
                    {
                        item.Index = i;
                        i++;
                    }

                    GroupDataModels = new ObservableCollection<ExamGroupDataModel>(result.Data);
                    // Setting ItemIndex to 1 and calling PrevPager moves the cursor to item 0 and
                    // displays it, reusing PrevPager's display code. If every group was removed,
                    // PrevPager returns without doing anything.
                    ItemIndex = 1;
                    PrevPager();
                }

                // The training record is fetched whether or not any exam data came back.
                var recordResult = await WebApiClient.GET<TrainingRecordDataModel>("/api/service/getTrainingRecordById", new JsonParameter[]
                {
                    new JsonParameter("id", TrainingRecordId)
                });

                this.TrainingRecordDataModel = recordResult.Data;

                // The countdown runs only when QuizTime is above zero. A null material or a null
                // time skips it.
                if (this.TrainingRecordDataModel.TrainingPlanBindTrainingMaterial?.QuizTime > 0)
                {
                    this.TimeRuning = true;

                    // The deadline is fixed once, at load. For example, a QuizTime of 90 first
                    // shows Hours "01", Minutes "30", Seconds "00".
                    var dt = DateTime.Now.AddMinutes(this.TrainingRecordDataModel.TrainingPlanBindTrainingMaterial.QuizTime.GetValueOrDefault());

                    Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
                    {
                        var ts = dt - DateTime.Now;

                        // Once the deadline has passed, the timer stops itself and the exam is
                        // submitted without a confirmation alert.
                        if (ts.TotalSeconds >= 0)
                        {
                            this.Hours = ts.Hours.ToString().PadLeft(2, '0');
                            this.Minutes = ts.Minutes.ToString().PadLeft(2, '0');
                            this.Seconds = ts.Seconds.ToString().PadLeft(2, '0');
                        }
                        else
                        {
                            this.TimeRuning = false;
                            SubmitExam();
                        }

                        // Returning false tells Device.StartTimer not to schedule another tick.
                        return this.TimeRuning;
                    });
                }
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(ex);
            }
            finally
            {
                CloseLoading();
            }
        }

        /// <summary>
        /// Steps back one question, crossing into the previous group's last question. At the very
        /// first question, or before any exam data has loaded, it leaves the display unchanged.
        /// </summary>
        private void PrevPager()
        {
            // Does nothing until groups have been loaded.
            if (GroupDataModels == null || !GroupDataModels.Any())
            {
                return;
            }

            ItemIndex--;

            // At the first question of the first group, the index is clamped back to 0 and the
            // display is left as it is.
            if (ItemIndex <= -1 && GroupIndex <= 0)
            {
                ItemIndex = 0;
                return;
            }

            // Moves back into the previous group. For example, GroupIndex 1, ItemIndex 0 becomes
            // GroupIndex 0 at that group's last question.
            if (ItemIndex <= -1 && GroupIndex > 0)
            {
                GroupIndex--;
                ItemIndex = GroupDataModels[GroupIndex].Data.Count - 1;
            }

            var model = GroupDataModels[GroupIndex].Data[ItemIndex];

            Title = GroupDataModels[GroupIndex].Text ?? "";
            // The label is 1-based within the group, so numbering restarts in each group; item 2
            // shows "3.".
            ItemIndexOrder = (ItemIndex + 1).ToString() + ".";
            // Appends the order label to the question's URL as an "order" parameter, joined with
            // "&".
            model.CloneWebViewUrl = model.WebViewUrl + "&order=" + ItemIndexOrder;
            ExamData = model;

            // The cursor has moved, so Prev and Next re-evaluate whether they are enabled.
            PrevCommand.ChangeCanExecute();
            NextCommand.ChangeCanExecute();
        }

        /// <summary>
        /// Steps forward one question, moving to the first question of the next group. At the last
        /// question, or before any exam data has loaded, it leaves the display unchanged.
        /// </summary>
        private void NextPager()
        {
            if (GroupDataModels == null || !GroupDataModels.Any())
            {
                return;
            }

            ItemIndex++;

            // At the last question of the last group, the index is clamped back and the display is
            // left as it is.
            if (ItemIndex >= GroupDataModels[GroupIndex].Data.Count && GroupIndex >= GroupDataModels.Count - 1)
            {
                ItemIndex = GroupDataModels[GroupIndex].Data.Count - 1;
                return;
            }

            // Moves past the end of a group to the first question of the next group.
            if (ItemIndex >= GroupDataModels[GroupIndex].Data.Count && GroupIndex < GroupDataModels.Count - 1)
            {
                GroupIndex++;
                ItemIndex = 0;
            }

            // These guards return without updating the display when the cursor does not land on a
            // valid question.
            if (GroupIndex >= GroupDataModels.Count)
            {
                return;
            }

            if (ItemIndex >= GroupDataModels[GroupIndex].Data.Count)
            {
                return;
            }

            var model = GroupDataModels[GroupIndex].Data[ItemIndex];

            Title = GroupDataModels[GroupIndex].Text ?? "";
            ItemIndexOrder = (ItemIndex + 1).ToString() + ".";
            model.CloneWebViewUrl = model.WebViewUrl + "&order=" + ItemIndexOrder;
            ExamData = model;

            PrevCommand.ChangeCanExecute();
            NextCommand.ChangeCanExecute();
        }

        /// <summary>
        /// Jumps straight to the given position. Both indexes must be in range, because the list
        /// indexers throw otherwise.
        /// </summary>
        public void GoToItem(int groupIndex, int itemIndex)
        {
            GroupIndex = groupIndex;
            ItemIndex = itemIndex;

            var model = GroupDataModels[GroupIndex].Data[ItemIndex];
            ItemIndexOrder = (ItemIndex + 1).ToString() + ".";
            model.CloneWebViewUrl = model.WebViewUrl + "&order=" + ItemIndexOrder;
            ExamData = model;

            Title = GroupDataModels[GroupIndex].Text ?? "";

            PrevCommand.ChangeCanExecute();
            NextCommand.ChangeCanExecute();
        }

        /// <summary>
        /// Returns false when no groups are loaded.
        /// </summary>
        private bool CheckCompleted()
        {
            if (GroupDataModels == null)
            {
                return false;
            }

            if (!GroupDataModels.Any())
            {
                return false;
            }

            foreach (var group in GroupDataModels)
            {
                foreach (var item in group.Data)
                {
                    // A question counts as answered when it has a non-empty CustomAnswer or any
                    // entry in CustomAnswers.
                    if (string.IsNullOrEmpty(item.CustomAnswer) && !item.CustomAnswers.Any())
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
