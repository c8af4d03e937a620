/*
 * Backs the personal centre screen. InitData puts the stored login user into DataModel and stamps
 * it with the app version string. ExitCommand and DestroyCommand both ask for confirmation and do
 * their work in the alert callback. Exit clears the session and returns to login. Destroy first
 * calls the account destruction endpoint with the stored token and user id, and logs out only
 * after a non-error reply once the user closes the result message. An error reply shows the server
 * message and keeps the session.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;

using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Common.AuthorizationVerify;
using MelmeLor.Training.App.Models;
using RestSharp;

namespace MelmeLor.Training.App.ViewModels
{
    public class PersonalCenterViewModel : BaseViewModel
    {
        
        public PersonalCenterViewModel()
        {
            Title = "个人中心";
            ExitCommand = new Command(OnExitCommand);
            DestroyCommand = new Command(async () =>
            {
                // Nothing is sent until the user answers; b is true for the confirm button, and
                // the loading indicator appears only after that.
                ShowAlertMessage(new DisplayAlertArgs("你确定要注销账号吗？注销后无法恢复，请谨慎操作！", "确定", "取消", async (b) =>
                {
                    if (b)
                    {
                        try
                        {
                            ShowLoading("系统处理中...");
                            // Reads the token and id from Settings.LoginUser; with no stored user
                            // the member access throws and is reported by the catch.
                            var apiResult = await WebApiClient.GET<string>("/api/auth/destroy", Settings.LoginUser.Authorization.AccessToken, new JsonParameter("userId", Settings.LoginUser.Id));

                            if (!apiResult.IsError)
                            {
                                ShowAlertMessage(new DisplayAlertArgs(apiResult.Message, async (b1) =>
                                {
                                    // The logout runs when the result message is dismissed,
                                    // whatever value b1 carries.
                                    Settings.Logout();
                                    await WebApiAuthorization.GoToLoginPage();
                                }));
                            }
                            else
                            {
                                ShowAlertMessage(apiResult.Message);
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
                }));
            });
        }

        #region 字段

        LoginUserDataModel _dataModel;

        #endregion

        #region 属性
        public Command ExitCommand { get; set; }
        public Command DestroyCommand { get; set; }
        public LoginUserDataModel DataModel
        {
            get { return _dataModel; }
            set { SetProperty(ref _dataModel, value); }
        }
        #endregion

        #region 方法
        private void OnExitCommand()
        {
            ShowAlertMessage(new DisplayAlertArgs("你确定要退出吗？", "确定", "取消", async (b) =>
            {
                if (b)
                {
                    // Settings.Logout is called before navigation, so the login page opens with no
                    // stored user.
                    Settings.Logout();
                    await WebApiAuthorization.GoToLoginPage();

                }
            }));
        }

        public async Task InitData()
        {
            try
            {
                ShowLoading(string.Empty);

                DataModel = Settings.LoginUser;
                // Version is written on the object just assigned, so a null LoginUser throws here
                // and goes to the catch.
                DataModel.Version = AppInfo.VersionString;

                // No request is made; this await only keeps the method asynchronous.
                await Task.CompletedTask;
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

        public override async void OnRefresh()
        {
            await InitData();
        }

        #endregion
    }
}
