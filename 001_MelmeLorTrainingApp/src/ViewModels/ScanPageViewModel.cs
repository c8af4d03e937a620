/*
 * Handles the QR-code check-in flow. The page's ZXing scanner calls ScanResultCommand with a
 * decoded result. OnScanCommandClicked stops the camera, parses the text as JSON into a plan id
 * and name, and calls Init, which asks the server to validate the scan for the logged-in user. A
 * valid reply shows the topic for confirmation and keeps the returned registration id, which
 * OKCommand later uses to choose between the exam summary and the base-info confirmation page.
 * ScannerView must be assigned by the page before any scan arrives.
 */
using System;
using System.Threading.Tasks;
using System.Timers;

using Xamarin.Forms;

using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Views;
using MelmeLor.Training.App.Views.MyTraining;
using MelmeLor.Training.App.ViewModels.MyTraining;
using ZXing.Net.Mobile.Forms;

using RestSharp;

namespace MelmeLor.Training.App.ViewModels
{
    public class ScanPageViewModel : BaseViewModel
    {
        #region 属性

        public ZXingScannerView ScannerView { get; set; }

        /// <summary>
        /// 培训计划ID
        /// </summary>
        public string TrainingPlanId { get; set; }

        /// <summary>
        /// 培训主题
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 报名ID
        /// </summary>
        public string RegisterId { get; set; }

        string _resultMessage;
        /// <summary>
        /// 扫描结果
        /// </summary>
        public string ResultMessage
        {
            get { return _resultMessage; }
            set { SetProperty(ref _resultMessage, value); }
        }

        /// <summary>
        /// IsYes and IsNo are set as an opposite pair by Init: true/false after a valid reply,
        /// false/true after an exception.
        /// </summary>
        bool _isYes;
        /// <summary>
        /// 是否符合条件
        /// </summary>
        public bool IsYes
        {
            get { return _isYes; }
            set { SetProperty(ref _isYes, value); }
        }


        bool _isNo;
        /// <summary>
        /// 是否符合条件
        /// </summary>
        public bool IsNo
        {
            get { return _isNo; }
            set { SetProperty(ref _isNo, value); }
        }
        #endregion

        #region 命令

        public Command CancelCommand { get; set; }
        public Command OKCommand { get; set; }
        public Command<ZXing.Result> ScanResultCommand { get; set; }
        #endregion

        public ScanPageViewModel()
        {
            CancelCommand = new Command(async () => await Shell.Current.Navigation.PopAsync());
            // RegisterId is only set by a successful scanValidate in Init, so OK must only be
            // reachable after that. Both branches pop the scan page first so it does not stay
            // underneath the next page.
            // A failed request shows its message and leaves the scan page up.
            OKCommand = new Command(async () =>
            {
                try
                {
                    var apiResult = await WebApiClient.GET<ConfirmBaseInfoDataModel>("/api/service/getConfirmBaseInfo", new JsonParameter("registerId", RegisterId));
                    // Any value other than true, including false, leads to the confirmation page.
                    if (apiResult.Data.IsConfirmBaseInfo == true)
                    {
                        await Shell.Current.Navigation.PopAsync();
                        await Shell.Current.GoToAsync($"{nameof(ExamSummaryPage)}?{nameof(ExamSummaryViewModel.Id)}={RegisterId}");
                    }
                    else
                    {
                        await Shell.Current.Navigation.PopAsync();
                        await Shell.Current.GoToAsync($"{nameof(ConfirmTrainingPage)}?{nameof(ConfirmTrainingViewModel.Id)}={RegisterId}");

                    }
                }
                catch (Exception ex)
                {
                    ShowExceptionMessage(ex);
                }


            });
            ScanResultCommand = new Command<ZXing.Result>(OnScanCommandClicked);
        }

        /// <summary>
        /// Set to true once a code has been read; nothing here resets it.
        /// </summary>
        bool _isScan;
        public bool IsScan
        {
            get { return _isScan; }
            set { SetProperty(ref _isScan, value); }
        }

        private async void OnScanCommandClicked(ZXing.Result obj)
        {
            try
            {
                // The camera flags are changed on the UI thread because the scan callback is not
                // guaranteed to run there; BeginInvoke queues the change and parsing continues at
                // once.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // 关闭相机
                    ScannerView.IsAnalyzing = false;
                    ScannerView.IsScanning = false;
                });

                // Bad JSON, a null result or any other failure while reading the code lands in the
                // catch below. That catch shows the invalid-code alert and pops the page once it
                // is dismissed. Exceptions from Init are handled inside Init and never reach it.
                var result = JSON.Deserialize<ScanResultDataModel>(obj.Text);

                this.TrainingPlanId = result.Id.ToString();
                this.Name = result.Name;

                IsScan = true;
                await Init();
            }
            catch (Exception)
            {
                ShowAlertMessage(new DisplayAlertArgs("非法的二维码", async (b) =>
                {
                    await Shell.Current.Navigation.PopAsync();
                }));
            }
        }

        public async Task Init()
        {
            try
            {
                ShowLoading("数据处理中...");

                // The plan id is sent as the string taken from the scanned JSON, alongside the
                // stored user's id.
                var apiResult = await WebApiClient.POST<string>("/api/service/scanValidate",
                    new JsonParameter("userId", Settings.LoginUser.Id),
                    new JsonParameter("trainingPlanId", this.TrainingPlanId));

                if (!apiResult.IsError)
                {
                    ResultMessage = $"本次培训主题：[{Name}]，请确认！";
                    // The registration id comes back in the reply's Message, not its Data.
                    RegisterId = apiResult.Message;
                    IsYes = true;
                    IsNo = false;
                }
                else
                {
                    // An error reply closes the scan page without a message and leaves
                    // ResultMessage, IsYes and IsNo unchanged.
                    await Shell.Current.Navigation.PopAsync();
                }

            }
            catch (Exception ex)
            {
                // The exception text replaces the topic, and the flags flip so the page shows the
                // failure state.
                ResultMessage = ex.Message;
                IsYes = false;
                IsNo = true;

            }
            finally
            {
                CloseLoading();
            }
        }

    }
}
