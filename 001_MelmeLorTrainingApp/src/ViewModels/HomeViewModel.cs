/*
 * Loads the home screen once a user is logged in. It asks the detection endpoint whether service
 * is available, and only on the exact reply "success" does it fetch the banner image URLs and one
 * page of the user's trainings in parallel. Banner URLs become CachedImage views for the carousel,
 * and each training item gets two commands bound to it before the list replaces DataSourceList.
 * OnTrainingCommand checks that a plan is available, then opens either the exam summary or the
 * base-info confirmation page. PageIndex and PageSize are inherited and are not changed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

using FFImageLoading.Forms;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Common.AuthorizationVerify;
using MelmeLor.Training.App.Views;
using MelmeLor.Training.App.Views.MyTraining;
using MelmeLor.Training.App.Views.TrainingRecord;
using MelmeLor.Training.App.ViewModels.MyTraining;
using MelmeLor.Training.App.ViewModels.TrainingRecord;

using RestSharp;

namespace MelmeLor.Training.App.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        public ObservableCollection<MyTrainingDataModel> Aaa;

        ObservableCollection<View> _banners;
        ObservableCollection<MyTrainingDataModel> _dataList;

        /// <summary>
        /// DataSourceList starts as an empty collection so bindings see a list rather than null
        /// before the first load.
        /// </summary>
        public HomeViewModel()
        {
            Title = "首页";

            OpenWebCommand = new Command(async () => await Browser.OpenAsync("https://aka.ms/xamarin-quickstart"));
            // GoToAsync with a relative route needs a route registered under the page type's name,
            // which nameof keeps in step with the class.
            SystemNoteCommand = new Command(async () => await Shell.Current.GoToAsync(nameof(SystemNoticePage)));

            // 初始化数据
            DataSourceList = new ObservableCollection<MyTrainingDataModel>();
        }

        #region 属性

        /// <summary>
        /// 图片轮播
        /// </summary>
        public ObservableCollection<View> Banners
        {
            get { return _banners; }
            set { SetProperty(ref _banners, value); }
        }

        /// <summary>
        /// 数据源
        /// </summary>
        public ObservableCollection<MyTrainingDataModel> DataSourceList
        {
            get { return _dataList; }
            set { SetProperty(ref _dataList, value); }
        }

        #endregion

        #region 命令

        public ICommand OpenWebCommand { get; }
        public ICommand SystemNoteCommand { get; set; }
        #endregion

        #region 方法

        public async Task InitData()
        {
            try
            {
                // With no stored user it goes to login and returns; the finally block still calls
                // CloseLoading even though ShowLoading was not reached.
                if (Settings.LoginUser == null)
                {
                    await WebApiAuthorization.GoToLoginPage();
                    return;
                }

                ShowLoading(string.Empty);

                // The list is cleared before any request. If the detection reply is anything but
                // "success", it stays empty, the banners stay as they were and IsEmpty is not
                // updated.
                this.DataSourceList?.Clear();
                var apiResult = await WebApiClient.GET<string>("/api/service/detection");
                if (apiResult.Data == "success")
                {
                    Consts.IsAuthorization = true;
                    // Both requests start before either is awaited, so they run concurrently.
                    // WhenAll throws if either fails, which skips all the UI updates below and
                    // goes to the catch.
                    var bannerTask = WebApiClient.GET<List<string>>("/api/service/getBanner");
                    var trainingTask = WebApiClient.PostPager<MyTrainingDataModel>("/api/service/getMyTraining", PageIndex, PageSize);
                    await Task.WhenAll(bannerTask, trainingTask);

                    // Banner图片
                    var bannerResult = await bannerTask;
                    List<View> imgList = new List<View>();
                    // Each URL becomes one image view, downsampled to its view size and filling it
                    // with AspectFill; an empty list gives an empty carousel.
                    foreach (var item in bannerResult.Data)
                    {
                        CachedImage img = new CachedImage()
                        {
                            DownsampleToViewSize = true,
                            Source = item,
                            Aspect = Aspect.AspectFill,
                        };


                        imgList.Add(img);
                    }
                    Banners = new ObservableCollection<View>(imgList);


                    // 转训数据
                    var trainingResult = await trainingTask;
                    List<MyTrainingDataModel> dataList = trainingResult.Data;
                    foreach (MyTrainingDataModel item in dataList)
                    {
                        // Both lambdas use the captured item rather than the parameter p, so each
                        // command acts on its own row whatever parameter the binding passes.
                        item.TrainingCommand = new Command<MyTrainingDataModel>(async (p) => await OnTrainingCommand(item));
                        // The Id goes into the query string under the key
                        // TrainingRecordDetailViewModel.Id, which that view model's QueryProperty
                        // attribute reads.
                        item.ViewTrainingCommand = new Command<MyTrainingDataModel>(async (p) => await Shell.Current.GoToAsync($"{nameof(TrainingRecordDetailPage)}?{nameof(TrainingRecordDetailViewModel.Id)}={item.Id}"));
                    }
                    DataSourceList = new ObservableCollection<MyTrainingDataModel>(dataList);
                    // IsEmpty is true only when the server returned no trainings.
                    IsEmpty = DataSourceList.Any() == false;
                }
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

        public async Task OnTrainingCommand(MyTrainingDataModel item)
        {
            try
            {
                ShowLoading("数据处理中...");

                // An error result ends the command here without navigating.
                var apiResult = await WebApiClient.POST<string>("/api/service/trainingPlanAvailable", new JsonParameter("id", item.Id));
                if (!apiResult.IsError)
                {
                    // 验证是否已经确认基本信息
                    var confirmInfo = await WebApiClient.GET<ConfirmBaseInfoDataModel>("/api/service/getConfirmBaseInfo", new JsonParameter("registerId", item.Id));
                    // Any value other than true sends the user to ConfirmTrainingPage, so base
                    // info is confirmed before the exam summary is reached.
                    if (confirmInfo.Data.IsConfirmBaseInfo == true)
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


        #endregion

    }
}
