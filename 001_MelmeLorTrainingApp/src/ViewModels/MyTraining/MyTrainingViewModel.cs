/*
 * Drives a paged, filterable list of the user's trainings. Filter values live in
 * MyTrainingSearchModel. GetData is the one fetch: it reads PageIndex, PageSize and those filters,
 * wires per-row commands and sets TotalCount as a side effect. InitData rewinds to page 0 and
 * replaces DataList, while OnLoadMore appends the next page for as long as CanLoadMore sees fewer
 * rows than TotalCount. Starting a training first asks the server whether the plan is available,
 * then whether base info is confirmed, and navigates through Shell to a summary or a confirmation
 * page.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.Views.MyTraining;
using MelmeLor.Training.App.Views.TrainingRecord;
using MelmeLor.Training.App.ViewModels.TrainingRecord;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace MelmeLor.Training.App.ViewModels.MyTraining
{
    public class MyTrainingViewModel : BaseViewModel
    {
        #region Private Fields
        /// <summary>
        /// Replaced as a whole by InitData and only appended to by OnLoadMore.
        /// </summary>
        private ObservableCollection<MyTrainingDataModel> _dataList;
        private MyTrainingSearchModel _myTrainingSearchModel;
        private ObservableCollection<SourceItemDataModel> _statusSourceCollection;
        #endregion

        #region Constructor
        public MyTrainingViewModel()
        {
            Title = "我的培训";
            // Sent with PageIndex to PostPager, so each request asks for at most 10 rows.
            PageSize = 10;
            // Computed once at construction, six months either side of the current time, so the
            // window does not move while the view model lives.
            StartRange = DateTime.Now.AddMonths(-6);
            EndRange = DateTime.Now.AddMonths(6);
            MyTrainingSearchModel = new MyTrainingSearchModel();
            ResetCommand = new Command(OnResetCommand);
            SearchCommand = new Command(OnSearchCommand);
            StatusSourceCollection = new ObservableCollection<SourceItemDataModel>();
            // Status values are strings; "0" is also what Reset restores, so a reset selects this
            // first entry.
            StatusSourceCollection.Add(new SourceItemDataModel("全部", "0"));
            StatusSourceCollection.Add(new SourceItemDataModel("待培训", "1"));
            StatusSourceCollection.Add(new SourceItemDataModel("培训中", "2"));
            // The popup is given this same instance, so it shares this search model and these
            // commands rather than a copy.
            FilterCommand = new Command(async () => await PopupNavigation.Instance.PushAsync(new MyTrainingSearchPopupPage(this), true));
        }
        #endregion

        #region Property 

        public ObservableCollection<MyTrainingDataModel> DataList
        {
            get => _dataList;
            set => SetProperty(ref _dataList, value);
        }

        public ObservableCollection<SourceItemDataModel> StatusSourceCollection
        {
            get => _statusSourceCollection;
            set => SetProperty(ref _statusSourceCollection, value);
        }
        public ICommand ResetCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public DateTime StartRange { get; set; }
        public DateTime EndRange { get; set; }
        public MyTrainingSearchModel MyTrainingSearchModel
        {
            get => _myTrainingSearchModel;
            set => SetProperty(ref _myTrainingSearchModel, value);
        }

        #endregion

        #region Command

        private async void OnSearchCommand()
        {
            // The filter is hidden, then the reload uses whatever the search model holds at that
            // moment.
            FilterVisible = false;
            await InitData();
        }

        private async void OnResetCommand()
        {
            // Filters are cleared before the reload, so InitData fetches the unfiltered first
            // page.
            Reset();
            await InitData();
        }

        #endregion

        #region Function 

        public void Reset()
        {
            MyTrainingSearchModel.Keyword = "";
            MyTrainingSearchModel.DateRange = string.Empty;
            // Status "0" matches the first entry of StatusSourceCollection, and null Start/End
            // with an empty DateRange leave GetDataRange nothing to narrow by.
            MyTrainingSearchModel.Status = "0";
            MyTrainingSearchModel.Start = null;
            MyTrainingSearchModel.End = null;
        }

        public async Task InitData()
        {
            try
            {
                ShowLoading();
                DataList?.Clear();
                // GetData reads PageIndex, so this rewind is what makes a refresh after several
                // load-mores start again at the first page.
                PageIndex = 0;

                IList<MyTrainingDataModel> dataList = await GetData();
                // A new collection is assigned so SetProperty raises change notification; IsEmpty
                // then reflects the fresh result.
                DataList = new ObservableCollection<MyTrainingDataModel>(dataList);
                IsEmpty = !DataList.Any();
            }
            catch (Exception ex)
            {
                // On failure the list stays cleared and IsEmpty keeps its previous value.
                ShowExceptionMessage(ex);
            }
            finally
            {
                CloseLoading();
                await Task.CompletedTask;
            }
        }

        public async Task OnTrainingCommand(MyTrainingDataModel item)
        {
            try
            {
                ShowLoading("数据处理中...");
                // An error result from the availability check ends the method without navigating,
                // and no message is shown for it here.
                var result = await WebApiClient.POST<string>("/api/service/trainingPlanAvailable", new RestSharp.JsonParameter[]{
                    new RestSharp.JsonParameter("id",item.Id)
                });
                if (!result.IsError)
                {
                    var confirmInfo = await WebApiClient.GET<ConfirmBaseInfoDataModel>("/api/service/getConfirmBaseInfo", new RestSharp.JsonParameter[]{
                        new RestSharp.JsonParameter("registerId",item.Id)
                    });
                    // Both routes pass the row's Id as a query value, e.g. Id 42 with confirmed
                    // info goes to "ExamSummaryPage?Id=42".
                    if (confirmInfo.Data.IsConfirmBaseInfo)
                    {
                        await Shell.Current.GoToAsync($"{nameof(ExamSummaryPage)}?{nameof(ExamSummaryViewModel.Id)}={item.Id}");
                    }
                    else
                    {
                        await Shell.Current.GoToAsync($"{nameof(ConfirmTrainingPage)}?{nameof(ConfirmTrainingViewModel.Id)}={item.Id}");
                    }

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

        public async Task OnViewTrainingCommand(MyTrainingDataModel item)
        {
            await Shell.Current.GoToAsync($"{nameof(TrainingRecordDetailPage)}?{nameof(TrainingRecordDetailViewModel.Id)}={item.Id}");
        }

        public override async void OnRefresh()
        {
            await InitData();
        }

        public async Task<List<MyTrainingDataModel>> GetData()
        {
            try
            {
                // PageIndex is zero-based, as set by InitData, and the filters travel as named
                // JSON parameters.
                var result = await WebApiClient.PostPager<MyTrainingDataModel>("/api/service/getMyTraining",
                    PageIndex,
                    PageSize,
                    new RestSharp.JsonParameter("Status", MyTrainingSearchModel.Status),
                    new RestSharp.JsonParameter("Name", MyTrainingSearchModel.Keyword),
                    new RestSharp.JsonParameter("Date[]", MyTrainingSearchModel.GetDataRange())
                );

                foreach (var item in result.Data)
                {
                    // The lambdas use the loop's item and ignore the parameter p, so each row's
                    // command acts on its own record whatever parameter the view passes.
                    item.TrainingCommand = new Command<MyTrainingDataModel>(async (p) => await OnTrainingCommand(item));
                    item.ViewTrainingCommand = new Command<MyTrainingDataModel>(async (p) => await OnViewTrainingCommand(item));
                }
                // The server's total, not the rows received, is what CanLoadMore compares against.
                TotalCount = result.Total;

                return result.Data;
            }
            catch (Exception ex)
            {
                // Rethrown so InitData and OnLoadMore each handle the failure in their own way.
                throw ex; ;
            }
        }

        public override async void OnLoadMore(object obj)
        {
            // Nothing happens unless the command parameter is an SfListView.
            if (obj is SfListView listView)
            {
                listView.IsBusy = true;
                try
                {
                    // Advanced before the fetch and stepped back if it fails, so the next
                    // load-more asks for the failed page again.
                    PageIndex++;
                    var dataList = await GetData();
                    foreach (var item in dataList)
                    {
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
            // With TotalCount 25 and 20 rows loaded this is true; at 25 rows it is false. A null
            // list counts as 0, so any positive total allows loading.
            return TotalCount > (DataList?.Count ?? 0);
        }

        #endregion
    }
}
