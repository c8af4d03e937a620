/*
 * Lists the detail rows of one training registration, paged the same way as the notice list. Shell
 * sets Id from the query string built by HomeViewModel, and GetData sends it as registerId with
 * PageIndex and PageSize and stores the server's Total. InitData reloads from the first page and
 * always clears IsLoading and IsRefreshing when done. OnLoadMore appends pages until CanLoadMore
 * sees every row loaded. Each row's two commands open the test-case or learning page for that
 * row's Id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Syncfusion.ListView.XForms;
using Xamarin.Forms;

using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using RestSharp;

namespace MelmeLor.Training.App.ViewModels.TrainingRecord
{
    [QueryProperty(nameof(Id), nameof(Id))]
    public class TrainingRecordDetailViewModel : BaseViewModel
    {
        ObservableCollection<TrainingDetailDataModel> _dataList;
        public long Id { get; set; }
        public Command<TrainingDetailDataModel> TestCaseCommand { get; set; }
        public Command<TrainingDetailDataModel> ViewLearningCommand { get; set; }

        public TrainingRecordDetailViewModel()
        {
            Title = "培训详情";

            // Unlike the home list, these commands act on whatever row the binding passes as the
            // parameter, so a null parameter throws when Id is read.
            TestCaseCommand = new Command<TrainingDetailDataModel>(async (e) => await OnTestCaseCommand(e));
            ViewLearningCommand = new Command<TrainingDetailDataModel>(async (p) => await OnViewLearningCommand(p));

            PageSize = 10;
        }

        private async Task OnTestCaseCommand(TrainingDetailDataModel obj)
        {
            // The route is a literal string rather than nameof, so it must match the registered
            // route name exactly; only the query key follows the target view model's RecordId.
            await Shell.Current.GoToAsync($"TrainingRecordTestCasePage?{nameof(TrainingRecordTestCaseViewModel.RecordId)}={obj.Id}");
        }

        private async Task OnViewLearningCommand(TrainingDetailDataModel obj)
        {
            await Shell.Current.GoToAsync($"TrainingRecordLearningPage?{nameof(TrainingRecordLearningViewModel.RecordId)}={obj.Id}");
        }

        public ObservableCollection<TrainingDetailDataModel> DataList
        {
            get { return _dataList; }
            set { SetProperty(ref _dataList, value); }
        }

        public async Task InitData()
        {
            IsLoading = true;
            try
            {
                PageIndex = 0;

                // The old rows are cleared before the fetch, so a failed reload leaves the list
                // empty.
                DataList?.Clear();

                var dataList = await GetData();
                DataList = new ObservableCollection<TrainingDetailDataModel>(dataList);
                IsEmpty = DataList.Any() == false;
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(ex);
            }
            finally
            {
                IsLoading = false;
                // Clearing IsRefreshing here stops the pull-to-refresh spinner even when the
                // reload fails.
                IsRefreshing = false;
                await Task.CompletedTask;
            }
        }


        public override async void OnRefresh()
        {
            await InitData();
        }

        public async Task<List<TrainingDetailDataModel>> GetData()
        {
            try
            {
                // Id is sent as registerId, the same value HomeViewModel placed in the query
                // string from a training item.
                var apiResult = await WebApiClient.PostPager<TrainingDetailDataModel>("/api/service/getTrainingDetailData", PageIndex, PageSize, new JsonParameter[] { new JsonParameter("registerId", Id) });
                TotalCount = apiResult.Total;
                return apiResult.Data;
            }
            catch (Exception ex)
            {

                // Unlike the notice version, no loading indicator is shown here; errors go up to
                // InitData or OnLoadMore.
                throw ex;
            }

        }

        public override async void OnLoadMore(object obj)
        {
            if (obj is SfListView listView)
            {
                listView.IsBusy = true;
                try
                {
                    // Advanced before the fetch and stepped back if it fails, so the next
                    // load-more asks for the failed page again.
                    PageIndex++;
                    var data = await GetData();
                    foreach (var item in data)
                        DataList.Add(item);
                }
                catch (Exception ex)
                {
                    // Stepping back means the next load-more asks for the same page again.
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
            // For example, TotalCount 12 with 10 rows loaded gives true; a null DataList counts as
            // zero.
            return TotalCount > (DataList?.Count ?? 0);

        }
    }
}
