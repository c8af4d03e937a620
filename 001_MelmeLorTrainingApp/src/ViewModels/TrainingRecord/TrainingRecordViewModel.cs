/*
 * Drives the training record list and its search filter. TrainingRecordSearchModel holds the
 * filter, FilterCommand opens a popup page given this view model, and SearchCommand or
 * ResetCommand reload from page 0. GetData posts status, name keyword and date range to the paged
 * endpoint and gives each returned row its own Detail, Certificate and Training commands, each
 * navigating with that row's ids. InitData, OnLoadMore and CanLoadMore page through the results,
 * appending while fewer rows are loaded than TotalCount.
 */
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.Views.TrainingRecord;
using MelmeLor.Training.App.ViewModels.MyTraining;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MelmeLor.Training.App.ViewModels.TrainingRecord
{
    public class TrainingRecordViewModel : BaseViewModel
    {
        private ObservableCollection<TrainingEndDataModel> _dataList;
        private ObservableCollection<SourceItemDataModel> _statusSourceCollection;

        public ObservableCollection<SourceItemDataModel> StatusSourceCollection { get { return _statusSourceCollection; } set { SetProperty(ref _statusSourceCollection, value); } }
        public ICommand ResetCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        /// <summary>
        /// Set only in the constructor, to six months before and after the moment the view model is
        /// built; neither raises change notification.
        /// </summary>
        public DateTime StartRange { get; set; }
        public DateTime EndRange { get; set; }

        private TrainingRecordSearchModel _trainingRecordSearchModel;

        public TrainingRecordSearchModel TrainingRecordSearchModel { get { return _trainingRecordSearchModel; } set { SetProperty(ref _trainingRecordSearchModel, value); } }

        public ObservableCollection<TrainingEndDataModel> DataList { get { return _dataList; } set { SetProperty(ref _dataList, value); } }

        public TrainingRecordViewModel()
        {
            Title = "培训记录";

            PageSize = 10;

            StartRange = DateTime.Now.AddMonths(-6);

            EndRange = DateTime.Now.AddMonths(6);

            TrainingRecordSearchModel = new TrainingRecordSearchModel();

            ResetCommand = new Command(OnResetCommand);

            SearchCommand = new Command(OnSearchCommand);

            StatusSourceCollection = new ObservableCollection<SourceItemDataModel>();

            // The second value of each entry is the Status code sent to the server; "0" is also
            // the search model's default.
            StatusSourceCollection.Add(new SourceItemDataModel("全部", "0"));
            StatusSourceCollection.Add(new SourceItemDataModel("培训通过", "3"));
            StatusSourceCollection.Add(new SourceItemDataModel("培训未通过", "4"));
            StatusSourceCollection.Add(new SourceItemDataModel("培训未完成", "5"));

            FilterCommand = new Command(async () =>
            {
                // The popup gets this instance, so it works on this view model's filter state.
                await PopupNavigation.Instance.PushAsync(new TrainingRecordSearchPopupPage(this));
            });
        }

        private async void OnSearchCommand()
        {
            // Hides the filter before reloading from the first page.
            FilterVisible = false;

            await InitData();
        }

        private async void OnResetCommand()
        {
            // The filter is cleared before the reload, so the list comes back unfiltered.
            Reset();

            await InitData();
        }

        public void Reset()
        {
            TrainingRecordSearchModel.Keyword = "";
            TrainingRecordSearchModel.Status = "0";
            TrainingRecordSearchModel.Start = null;
            TrainingRecordSearchModel.End = null;
            // GetDataRange reads only Start and End, so clearing those is what drops the date
            // filter from the request; DateRange is cleared alongside them.
            TrainingRecordSearchModel.DateRange = string.Empty;
        }

        public async Task InitData()
        {
            ShowLoading("");

            try
            {
                DataList?.Clear();

                PageIndex = 0;

                var result = await GetData();

                DataList = new ObservableCollection<TrainingEndDataModel>(result);

                IsEmpty = !DataList.Any();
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

        public async Task<List<TrainingEndDataModel>> GetData()
        {
            try
            {
                // Date[] receives the single "start,end" string from GetDataRange, with an empty
                // side for an unset date.
                var result = await WebApiClient.PostPager<TrainingEndDataModel>("/api/service/getTrainingEndData", PageIndex, PageSize,
                    new RestSharp.JsonParameter("Status", TrainingRecordSearchModel.Status),
                    new RestSharp.JsonParameter("Name", TrainingRecordSearchModel.Keyword),
                    new RestSharp.JsonParameter("Date[]", TrainingRecordSearchModel.GetDataRange()));

                foreach (var item in result.Data)
                {
                    // Each lambda captures its own loop item, so the parameter p is ignored and
                    // every row's commands act on that row.
                    item.DetailCommand = new Command<TrainingEndDataModel>(async (p) =>
                    {
                        await OnDetailCommand(item);
                    });

                    item.CertificateCommand = new Command<TrainingEndDataModel>(async (p) =>
                    {
                        await OnCertificateCommand(item);
                    }, (p) =>
                    {
                        // The certificate command is enabled only for rows whose
                        // IsCertificateNeeded is true.
                        return item.IsCertificateNeeded;
                    });

                    item.TrainingCommand = new Command<TrainingEndDataModel>(async (p) =>
                    {
                        await OnTrainingCommand(item);
                    });
                }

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
            // With TotalCount 12 and 10 rows loaded one more page is allowed; a null list counts
            // as 0.
            return TotalCount > (DataList?.Count ?? 0);
        }

        public async Task OnDetailCommand(TrainingEndDataModel item)
        {
            await Shell.Current.GoToAsync($"{nameof(TrainingRecordDetailPage)}?{nameof(TrainingRecordDetailViewModel.Id)}={item.Id}");
        }

        public async Task OnCertificateCommand(TrainingEndDataModel item)
        {
            // Passes EncryptionId, not Id, as TrainingPlanRegisterId; ViewCertificateViewModel
            // forwards it unchanged to the certificate handler.
            await Shell.Current.GoToAsync($"{nameof(ViewCertificatePage)}?TrainingPlanRegisterId={item.EncryptionId}");
        }

        public async Task OnTrainingCommand(TrainingEndDataModel item)
        {
            // Opens ViewExamSummaryPage with the row's Id, under the query key named after
            // ExamSummaryViewModel.Id.
            await Shell.Current.GoToAsync($"{nameof(ViewExamSummaryPage)}?{nameof(ExamSummaryViewModel.Id)}={item.Id}");
        }
    }
}
