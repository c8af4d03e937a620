/*
 * Shows a paged list of learning details for one training record, identified by RecordId from a
 * Shell query. InitData resets PageIndex to 0 and replaces DataList with the first page.
 * OnLoadMore appends further pages while CanLoadMore sees fewer loaded items than the server's
 * TotalCount. GetData is the fetch both of them use, and each call refreshes TotalCount.
 */
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Models;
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
    public class TrainingRecordLearningViewModel : BaseViewModel
    {
        private ObservableCollection<LearningDetailDataModel> _dataList;
        public long RecordId { get; set; }
        public ObservableCollection<LearningDetailDataModel> DataList { get { return _dataList; } set { SetProperty(ref _dataList, value); } }

        public TrainingRecordLearningViewModel()
        {
            Title = "学习情况";

            // Ten items per page; pages are zero-based, so the first request asks for page 0.
            PageSize = 10;
        }

        public async Task InitData()
        {
            try
            {
                IsLoading = true;

                // Empties the current list before the fetch so stale rows are not shown while it
                // runs; if the fetch fails the list stays empty.
                DataList?.Clear();

                PageIndex = 0;

                var result = await GetData();

                DataList = new ObservableCollection<LearningDetailDataModel>(result);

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
            }
        }

        public async Task<List<LearningDetailDataModel>> GetData()
        {
            try
            {
                var result = await WebApiClient.PostPager<LearningDetailDataModel>("/api/service/getLearningDetailData", PageIndex, PageSize, new RestSharp.JsonParameter("recordId", RecordId));
                // Refreshed from every page, so CanLoadMore always compares against the latest
                // server total.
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
            // Does nothing unless the argument is the SfListView; its IsBusy flag is held for the
            // duration of the fetch.
            SfListView listView = obj as SfListView;
            if (listView != null)
            {
                listView.IsBusy = true;

                try
                {
                    // Advanced before the fetch and stepped back if it fails, so the next
                    // load-more asks for the failed page again.
                    PageIndex++;

                    var result = await GetData();

                    foreach (var item in result)
                    {
                        // Rows are appended to the existing collection, so the rows already loaded
                        // stay in place.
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
            // With TotalCount 25 and 20 rows loaded, 25 > 20 allows one more page; at 25 loaded it
            // stops. A null list counts as 0.
            return TotalCount > (DataList?.Count ?? 0);
        }
    }
}
