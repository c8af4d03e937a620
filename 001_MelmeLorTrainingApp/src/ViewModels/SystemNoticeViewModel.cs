/*
 * Pages through system notices for a Syncfusion list. InitData resets to the first page and
 * replaces Notices, OnLoadMore appends the next page, and CanLoadMore compares the server's
 * TotalCount with the number already loaded. GetData fetches one page of PageSize items, records
 * Total and passes failures up to its caller, which shows them. Choosing a notice passes its Id to
 * the details page through the Shell query string.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using Syncfusion.ListView.XForms;

using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Views;

namespace MelmeLor.Training.App.ViewModels
{
    public class SystemNoticeViewModel : BaseViewModel
    {
        #region 字段

        ObservableCollection<SystemNoticeDataModel> _notices;
        #endregion

        #region 属性

        public Command<SystemNoticeDataModel> NoticeDetailsCommand { get; }
        public ObservableCollection<SystemNoticeDataModel> Notices
        {
            get { return _notices; }
            set { SetProperty(ref _notices, value); }
        }
        #endregion

        public SystemNoticeViewModel()
        {
            Title = "EHS资讯";

            NoticeDetailsCommand = new Command<SystemNoticeDataModel>(OnNoticeDetailsCommand);

            // For example, with a Total of 25 the pages at indexes 0, 1 and 2 bring 10, 10 and 5
            // items; after the third, 25 are loaded and CanLoadMore returns false.
            PageSize = 10;
        }

        private async void OnNoticeDetailsCommand(SystemNoticeDataModel item)
        {
            await Shell.Current.GoToAsync($"{nameof(NoticeDetailsPage)}?{nameof(NoticeDetailsViewModel.Id)}={item.Id}");
        }


        public async Task<List<SystemNoticeDataModel>> GetData()
        {
            try
            {
                // GetData shows and closes its own loading indicator, so inside InitData it closes
                // before InitData's finally closes it again.
                ShowLoading(string.Empty);
                var apiResult = await WebApiClient.PostPager<SystemNoticeDataModel>("/api/service/getSystemNotice", PageIndex, PageSize);
                TotalCount = apiResult.Total;
                return apiResult.Data;
            }
            catch (Exception ex)
            {

                // The exception is rethrown so that InitData shows it and OnLoadMore can step
                // PageIndex back first.
                throw ex;
            }
            finally
            {
                CloseLoading();
            }
        }

        public async Task InitData()
        {
            try
            {
                ShowLoading(string.Empty);

                Notices?.Clear();
                // Resetting PageIndex before fetching makes a refresh always start again from the
                // first page, whatever load-more had reached.
                PageIndex = 0;
                var dataList = await GetData();
                Notices = new ObservableCollection<SystemNoticeDataModel>(dataList);
                IsEmpty = Notices.Any() == false;
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(ex);

            }
            finally
            {
                CloseLoading();
                await Task.CompletedTask;
            }
        }

        public override async void OnRefresh()
        {
            await InitData();
        }

        public override async void OnLoadMore(object obj)
        {
            // Only an SfListView parameter is handled; any other argument does nothing. IsBusy
            // drives the list's own load-more indicator.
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
                        Notices.Add(item);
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
            // For example, TotalCount 25 with 20 notices loaded gives true; a null Notices counts
            // as zero.
            return TotalCount > (Notices?.Count ?? 0);
        }
    }
}
