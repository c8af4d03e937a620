/*
 * Drives the login form. LoginCommand is enabled only while both Account and PassWord are
 * non-empty, and each setter asks it to re-check that. On execution it requests a token with the
 * credentials, then uses the token to fetch the user profile. It attaches the token to the profile
 * and stores it in Settings.LoginUser before switching to the home route. A missing token and a
 * missing profile both show the same failure alert.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Timers;
using System.Security.Cryptography;
using Xamarin.Forms;

using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.Common;

using RestSharp;

namespace MelmeLor.Training.App.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        #region 字段定义

        string _account;
        string _password;

        #endregion

        #region 属性

        /// <summary>
        /// 账号
        /// </summary>
        public string Account
        {
            get { return _account; }
            set
            {
                SetProperty(ref _account, value);
                // Re-evaluating CanExecute on every change lets the button enable and disable as
                // the user types.
                LoginCommand.ChangeCanExecute();
            }
        }

        /// <summary>
        /// 密码
        /// </summary>
        public string PassWord
        {
            get { return _password; }
            set
            {
                SetProperty(ref _password, value);
                LoginCommand.ChangeCanExecute();
            }
        }
        #endregion

        #region 命令

        public Command LoginCommand { get; }
        #endregion

        public LoginViewModel()
        {

            // For example, Account "a" with PassWord empty gives false, so the command cannot run.
            LoginCommand = new Command(OnLoginClicked, (obj) => !string.IsNullOrEmpty(Account) && !string.IsNullOrEmpty(PassWord));
        }

        private async void OnLoginClicked(object obj)
        {
            try
            {
                // 隐藏软键盘
                DependencyService.Get<IShare>().HideKeyboard();

                ShowLoading("系统登录中...");

                var apiResult = await WebApiClient.GET<AuthorizationDataModel>("/api/auth/login", string.Empty,
                    new JsonParameter("username", Account),
                    new JsonParameter("password", PassWord));

                var authorization = apiResult.Data;
                // A reply with no data or an empty AccessToken counts as a failed login.
                if (authorization != null && !string.IsNullOrEmpty(authorization.AccessToken))
                {
                    var userResult = await WebApiClient.GET<LoginUserDataModel>("/api/service/getUserInfo", authorization.AccessToken);
                    LoginUserDataModel user = userResult.Data;
                    if (user != null)
                    {

                        user.Authorization = authorization;
                        // Settings.LoginUser is what HomeViewModel.InitData checks to decide
                        // whether to send the user back to login.
                        Settings.LoginUser = user;

                        // The "//" prefix makes this an absolute Shell route, which replaces the
                        // navigation stack instead of pushing onto the login page.
                        await Shell.Current.GoToAsync("//HomePage");
                    }
                    else
                    {
                        ShowAlertMessage("用户名或密码错误，登录失败！");
                    }
                }
                else
                {
                    ShowAlertMessage("用户名或密码错误，登录失败！");
                }

            }
            catch (Exception ex)
            {
                ShowExceptionMessage(ex);
            }
            finally
            {
                // Runs after navigation, alerts and exceptions alike, so the loading indicator is
                // always dismissed.
                CloseLoading();
            }
        }
    }
}
