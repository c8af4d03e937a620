/*
 * Loads the training records for one registration from the web API and gives each row commands for
 * learning material, exams, exam results and submission. InitData empties the current list,
 * fetches records using Id as registerId, and attaches commands whose CanExecute depends on
 * IsSubmit, Model and HasExamRecord. It then replaces DataList and updates IsEmpty. Submission
 * runs in two steps: a check request, an optional confirmation, then the submit request. On
 * success the list either reloads or the app returns to MyTrainingPage. GeneratorExamData asks the
 * server to build an exam and opens TestExamPage with the returned ids.
 */
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.Views.MyTraining;
using MelmeLor.Training.App.Views.MyTraining.PlayerDescription;
using MelmeLor.Training.App.Views.TrainingRecord;
using MelmeLor.Training.App.ViewModels.TrainingRecord;
using Rg.Plugins.Popup.Services;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MelmeLor.Training.App.ViewModels.MyTraining
{
    /// <summary>
    /// Shell navigation with an Id query value assigns this property. InitData sends it as
    /// registerId, so a load before navigation sets it would send 0.
    /// </summary>
    [QueryProperty(nameof(Id), nameof(Id))]
    public class ExamSummaryViewModel : BaseViewModel//培训课程
    {
        public long Id { get; set; }
        private ObservableCollection<TrainingRecordDataModel> _dataList;
        public ExamSummaryViewModel()
        {
            Title = "培训课程列表";
        }
        public ObservableCollection<TrainingRecordDataModel> DataList
        {
            get { return _dataList; }
            set
            {
                SetProperty(ref _dataList, value);
            }
        }
        public async Task InitData()
        {
            try
            {
                ShowLoading();

                // Clears the old rows in place so the bound list empties during the request.
                // DataList is replaced only after a successful fetch, so after a failure the list
                // stays empty.
                DataList?.Clear();

                var parameters = new RestSharp.JsonParameter[] {
                    new RestSharp.JsonParameter("registerId",this.Id)
                };
                var response = await WebApiClient.GET<List<TrainingRecordDataModel>>("/api/service/getTrainingRecord", parameters);

                var modelData = response.Data;
                // Each command closes over item rather than using its parameter p, so it always
                // acts on its own row whatever the binding passes.
                foreach (var item in modelData)
                {
                    // Learning is enabled only for unsubmitted rows with Model 1 or 2.
                    // ViewLearning opens the same handler for those models but ignores IsSubmit,
                    // so submitted rows can still open their material.
                    item.LearningCommand = new Command<TrainingRecordDataModel>(async p => await this.OnLearningCommand(item),
                        p => (item.IsSubmit == false) && (item.Model == 1 || item.Model == 2));
                    item.ViewLearningCommand = new Command<TrainingRecordDataModel>(async p => await this.OnLearningCommand(item), p => item.Model == 1 || item.Model == 2);
                    // Exam needs an unsubmitted row with Model 1 or 3. A Model 2 row therefore
                    // offers learning but no exam, and a Model 3 row the reverse.
                    item.ExamCommand = new Command<TrainingRecordDataModel>(async p => await this.OnExamCommand(item),
                        o => (item.IsSubmit == false) && ((item.Model == 1 || item.Model == 3)));
                    item.ViewCommand = new Command<TrainingRecordDataModel>(async p => await this.OnViewCommand(item), o => item.HasExamRecord);
                    item.SubmitCommand = new Command<TrainingRecordDataModel>(p => this.OnSubmitCommand(item), o => (item.IsSubmit == false));
                }
                DataList = new ObservableCollection<TrainingRecordDataModel>(modelData);
                // IsEmpty is only updated on a successful load.
                IsEmpty = !DataList.Any();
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

        private void OnSubmitCommand(TrainingRecordDataModel obj)
        {
            ShowAlertMessage(new DisplayAlertArgs("你确定要提交吗？", "确定", "取消", async (b) =>
            {
                if (!b)
                    return;
                try
                {
                    #region
                    var response = await WebApiClient.POST<SubmitExamDataModel>("/api/service/checkSubmitTrainingRecord", new[] { new JsonParameter("trainingRecord", obj.Id) });
                    // A check code of 200 submits at once, and 500 shows the server message and
                    // stops. Any other code shows the server message as a confirmation, and the
                    // record is submitted only if the user accepts.
                    if (response.Data.Code == 200)
                    {
                        await SubmitTrainingRecord(obj);
                    }
                    else
                    {
                        if (response.Data.Code == 500)
                            ShowAlertMessage(response.Data.Message);
                        else
                            ShowAlertMessage(new DisplayAlertArgs(response.Data.Message, "确定", "取消", async (d) =>
                            {
                                if (!d)
                                    return;
                                // A failed request is shown like any other error; this callback runs after
                                // the outer try has ended.
                                try
                                {
                                    await SubmitTrainingRecord(obj);
                                }
                                catch (Exception ex)
                                {
                                    ShowExceptionMessage(ex);
                                }
                            }));
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    ShowExceptionMessage(ex);
                }
            }));
        }

        /// <summary>
        /// Submits the record. On success the row counts as submitted, and the list reloads, or,
        /// when no other course is left open, the app goes back to MyTrainingPage.
        /// </summary>
        private async Task SubmitTrainingRecord(TrainingRecordDataModel obj)
        {
            // The same record Id is sent to both the check request and this submit request.
            var responseData = await WebApiClient.POST<SubmitExamDataModel>("/api/service/submitTrainingRecord", new[] { new JsonParameter("trainingRecord", obj.Id) });
            if (responseData.Data.Code == 200)
                ShowAlertMessage(new DisplayAlertArgs("提交成功！", async (c) =>
                {
                    // Marks the row locally so the scan below counts it as submitted.
                    // ChangeCanExecute makes the bound submit button re-read its CanExecute, which
                    // is now false.
                    obj.IsSubmit = true;
                    obj.SubmitCommand.ChangeCanExecute();
                    bool isAllSubmit = true;
                    // The submitted row is skipped by Id. With three rows, where one other row is
                    // already submitted and the third is still open, isAllSubmit ends false and
                    // the list reloads.
                    foreach (var item in DataList)
                    {
                        if (item.Id != obj.Id && !item.IsSubmit)
                        {
                            isAllSubmit = false;
                            break;
                        }
                    }
                    if (isAllSubmit)
                    {
                        await Shell.Current.GoToAsync(nameof(MyTrainingPage));
                    }
                    else
                    {
                        await InitData();
                    }
                }));
            else
                ShowAlertMessage(responseData.Data.Message);
        }

        private async Task OnViewCommand(TrainingRecordDataModel obj)
        {
            // Opens the result page, passing the record Id as RecordId in the query.
            await Shell.Current.GoToAsync($"{nameof(TrainingRecordTestCasePage)}?{nameof(TrainingRecordTestCaseViewModel.RecordId)}={obj.Id}");
        }

        private async Task OnExamCommand(TrainingRecordDataModel obj)
        {
            // The popup receives this view model along with the row.
            await PopupNavigation.Instance.PushAsync(new ExamPopupPage(obj, this), true);
        }

        private async Task OnLearningCommand(TrainingRecordDataModel obj)
        {
            // Matching is case-sensitive. Any other Media value, including null, reaches the
            // default case and shows an error.
            switch (obj.Media)
            {
                case "pdf":
                    await PopupNavigation.Instance.PushAsync(new PdfPopupPage(obj), true);
                    break;
                case "video":
                    await PopupNavigation.Instance.PushAsync(new VideoPopupPage(obj), true);
                    break;
                case "zip":
                    await PopupNavigation.Instance.PushAsync(new ZipPopupPage(obj), true);
                    break;
                default:
                    ShowExceptionMessage(new Exception("该课程没用配套的学习资料"));
                    break;
            }
        }

        /// <summary>
        /// InitData catches its own exceptions.
        /// </summary>
        public async override void OnRefresh()
        {
            await this.InitData();
        }

        public async Task GeneratorExamData(TrainingRecordDataModel model)
        {
            try
            {
                // The finally block closes the loading message on every path, including after
                // navigation.
                ShowLoading("试卷生成中...");
                var response = await WebApiClient.GET<GeneratorExamDataModel>("/api/service/generatorExamData",
                   new[] {
                        new JsonParameter("id",model.Id)
                   });
                if (response.Data.Code != 200)
                {
                    ShowAlertMessage(response.Data.Message);
                }
                else
                {
                    // Both ids come from ItemData and are passed in the query as ExamRecordId and
                    // TrainingRecordId.
                    await Shell.Current.GoToAsync($"{nameof(TestExamPage)}?{nameof(TestExamViewModel.ExamRecordId)}={response.Data.ItemData.ExamRecordId}&{nameof(TestExamViewModel.TrainingRecordId)}={response.Data.ItemData.TrainingRecordId}");
                }
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(ex);
            }
            finally
            {
                this.CloseLoading();
            }
        }
    }
}
