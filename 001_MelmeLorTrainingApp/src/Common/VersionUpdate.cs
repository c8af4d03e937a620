using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.ViewModels;
using MelmeLor.Training.App.Views;
using Rg.Plugins.Popup.Services;
using System;
using System.Diagnostics;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Common
{
    /// <summary>
    /// Update checks run only on non-iOS platforms. Every entry point returns early on iOS.
    /// </summary>
    public static class VersionUpdate
    {
        /// <summary>
        /// 检查是否有最新的版本
        /// </summary>
        private static AppAutoUpdateDataModel GetNewVersion()
        {
            if (Device.RuntimePlatform == Device.iOS) { return null; }
            if (Connectivity.NetworkAccess != NetworkAccess.Internet) { return null; }
            // .Result blocks the calling thread until the request finishes. An offline device
            // returns null before any request is made, and a failed request returns null too.
            try
            {
                var responseData = WebApiClient.GetAllowAnonymous<AppAutoUpdateDataModel>(@"/api/service/getAppVersion", new[]
                {
                    new RestSharp.JsonParameter("platform", Device.RuntimePlatform)
                }).Result;
                return responseData.Data;
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// 判断是否有新版本发布
        /// </summary>
        /// <returns></returns>
        private static bool IsNewVersion(AppAutoUpdateDataModel data)
        {
            if (data is null) { return false; }
            var currentVersionString = AppInfo.VersionString;
            var currentVersion = Version.Parse(currentVersionString);
            // Both strings must parse as 2 to 4 numeric parts. The comparison is numeric per part,
            // so 1.10.0 is newer than 1.9.3, and "1.2" counts as older than "1.2.0".
            var newVersion = Version.Parse(data.Version);
            return currentVersion < newVersion ? true : false;
        }

        /// <summary>
        /// 检查更新
        /// </summary>
        public static void CheckUpdate()
        {
            if (Device.RuntimePlatform == Device.iOS) { return; }
            //检查是否有新的版本发布
            Thread thread = new Thread((o) =>
            {
                //获取最新的版本
                var data = GetNewVersion();
                //判断是否有新的版本
                var result = IsNewVersion(data);
                //判断是否是本地的操作返回的结果（导致程序退出）
                if (result && !BaseViewModel.IsShowUnauthorizedException)
                {
                    DisplayAlertArgs args = new DisplayAlertArgs("检测到有新的版本，是否升级？", "立即升级", "稍后再说", async b =>
                    {
                        if (b)
                        {
                            await PopupNavigation.Instance.PushAsync(new DownloadPage(data));
                        }
                    });
                    // Requires MainPage to be AppShell. The alert itself is shown by whoever
                    // subscribes to this message.
                    MessagingCenter.Send((AppShell)Application.Current.MainPage, MessagingCenterNames.GLOBAL_MESSAGE_FLAG, args);
                }
            });
            thread.Start();
        }

        public static bool CheckUpdateRun { get; set; }

        /// <summary>
        /// 定时器检查更新
        /// <para>每间隔 5分钟，检测一次</para>
        /// </summary>
        public static void StopwatchCheckUpdate()
        {
            if (Device.RuntimePlatform == Device.iOS) { return; }
            CheckUpdateRun = true;
            Stopwatch updateStopwatch = new Stopwatch();
            updateStopwatch.Start();
            // Ticks every second, but the check itself runs only once 300000 ms (5 minutes) have
            // elapsed.
            Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
            {
                if (updateStopwatch.ElapsedMilliseconds >= 300000)
                {
                    updateStopwatch.Reset();
                    // While the check and its alert are pending, the stopwatch stays stopped at
                    // zero, so no second check starts until it is restarted.
                    updateStopwatch.Stop();
                    // The check blocks until the server answers, so it runs on a thread of its
                    // own, as in CheckUpdate, and the timer's main-thread tick returns at once.
                    new Thread(() =>
                    {
                        //获取最新的版本
                        var data = GetNewVersion();
                        //判断是否有新的版本
                        var result = IsNewVersion(data);
                        //判断是否是本地的操作返回的结果（导致程序退出）
                        if (result && !BaseViewModel.IsShowUnauthorizedException)
                        {
                            DisplayAlertArgs args = new DisplayAlertArgs("检测到有新的版本，是否升级？", "立即升级", "稍后再说", async b =>
                            {
                                if (b)
                                {
                                    await PopupNavigation.Instance.PushAsync(new DownloadPage(data));
                                    updateStopwatch.Restart();
                                }
                                else
                                {
                                    // Declining makes the next tick return false, which ends the timer
                                    // for good.
                                    CheckUpdateRun = false;
                                }
                            });
                            MessagingCenter.Send((AppShell)Application.Current.MainPage, MessagingCenterNames.GLOBAL_MESSAGE_FLAG, args);
                        }
                        else
                        {
                            updateStopwatch.Restart();
                        }
                    }).Start();
                }
                return CheckUpdateRun;
            });
        }
    }
}
