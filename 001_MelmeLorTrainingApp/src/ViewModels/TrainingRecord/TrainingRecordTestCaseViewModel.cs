/*
 * Shows a paged list of exam results for one training record, identified by RecordId from a Shell
 * query, and opens a chosen exam through ViewTestCaseCommand. InitData loads page 0 into a new
 * DataList. OnLoadMore appends later pages while CanLoadMore sees fewer rows than TotalCount.
 * GetData performs the fetch for both and keeps TotalCount current.
 */
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.Views.TrainingRecord;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MelmeLor.Training.App.ViewModels.TrainingRecord
{
    [QueryProperty(nameof(RecordId), nameof(RecordId))]
    public class TrainingRecordTestCaseViewModel : BaseViewModel
    {
        private ObservableCollection<TrainingRecordTestCaseDataModel> _dataList;
        public long RecordId { get; set; }

        public ObservableCollection<TrainingRecordTestCaseDataModel> DataList { get { return _dataList; } set { SetProperty(ref _dataList, value); } }

        public Command<TrainingRecordTestCaseDataModel> ViewTestCaseCommand { get; set; }

        public TrainingRecordTestCaseViewModel()
        {
            Title = "考试情况";

            // The command receives the row's data model as its parameter.
            ViewTestCaseCommand = new Command<TrainingRecordTestCaseDataModel>(async (p) =>
            {
                await OnViewTestCaseCommand(p);
            });

            PageSize = 10;
        }

        private async Task OnViewTestCaseCommand(TrainingRecordTestCaseDataModel obj)
        {
            // The row's Id becomes TrainingRecordViewTestCaseViewModel.Id, which that view model
            // sends as examRecordId to load the paper.
            await Shell.Current.GoToAsync($"{ nameof(TrainingRecordViewTestCasePage)}?{nameof(TrainingRecordViewTestCaseViewModel.Id)}={obj.Id}");
        }

        public async Task InitData()
        {
            IsLoading = true;
            try
            {
                // Empties the current list before the fetch; if the fetch fails it stays empty and
                // IsEmpty is left unchanged.
                DataList?.Clear();

                PageIndex = 0;

                var result = await GetData();

                DataList = new ObservableCollection<TrainingRecordTestCaseDataModel>(result);

                // Drives the empty-state flag from the first page alone.
                IsEmpty = !DataList.Any();
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(ex);
            }
            finally
            {
                IsLoading = false;

                IsRefreshing = false;

                await Task.CompletedTask;
            }
        }

        public async Task<List<TrainingRecordTestCaseDataModel>> GetData()
        {
            try
            {
                // Paged POST keyed by recordId; the returned total feeds TotalCount for
                // CanLoadMore.
                var result = await WebApiClient.PostPager<TrainingRecordTestCaseDataModel>("/api/service/getExamDetailData", PageIndex, PageSize, new RestSharp.JsonParameter("recordId", RecordId));
                TotalCount = result.Total;
                return result.Data;
            }
            catch (Exception ex)
            {
                // Rethrown to InitData or OnLoadMore, which show the message.
                throw ex;
            }
        }

        public async override void OnRefresh()
        {
            await InitData();
        }

        public async override void OnLoadMore(object obj)
        {
            SfListView listView = obj as SfListView;
            if (listView != null)
            {
                // Holds the list's busy state until the finally block, whether the page loads or
                // fails.
                listView.IsBusy = true;

                try
                {
                    // Advanced before the fetch and stepped back if it fails, so the next
                    // load-more asks for the failed page again.
                    PageIndex++;

                    var result = await GetData();

                    foreach (var item in result)
                    {
                        // New rows are appended, so the rows already loaded stay in place.
                        DataList.Add(item);
                    }
                }
                catch (Exception ex)
                {
                    PageIndex--;
                    ShowExceptionMessage(ex);
                }
                finally
                {
                    listView.IsBusy = false;
                }
            }
        }

        public override bool CanLoadMore(object obj)
        {
            // TotalCount 10 with 10 rows loaded returns false, so no second request is made when
            // the first page already held everything; a null list counts as 0.
            return TotalCount > (DataList?.Count ?? 0);
        }
    }
}
