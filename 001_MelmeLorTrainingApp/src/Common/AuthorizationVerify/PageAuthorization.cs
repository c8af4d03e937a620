/*
 * Decides whether a page may be shown and keeps the stored access token fresh. Verify sends a user
 * with no saved login to the login page and returns false. Otherwise it may refresh the token,
 * sets Consts.IsAuthorization and returns true.
 */
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.ViewModels;
using System;
using System.Threading.Tasks;

namespace MelmeLor.Training.App.Common.AuthorizationVerify
{
    /// <summary>
    /// 页面授权
    /// </summary>
    public class PageAuthorization
    {
        /// <summary>
        /// 验证页面是否授权
        /// <para>[Xamarin.Forms.Shell.Current.GoToAsync]方法后，调用</para>
        /// <para>验证用户是否需要重新登录，重新生成新的 accessToken</para>
        /// </summary>
        /// <returns></returns>
        public async static Task<bool> Verify()
        {
            //如果 Token 为空，表示未登录，指引到登录界面。
            var model = Settings.LoginUser;
            if (model == null)
            {
                await WebApiAuthorization.GoToLoginPage();
                return false;
            }
            if (model.Authorization != null)
            {
                //刷新 Token
                try
                {
                    //节流-60秒
                    if (AppShell.RefreshStopwatch.ElapsedMilliseconds >= 60000)
                    {
                        // The shared stopwatch is restarted before the request. A failed refresh
                        // therefore also waits another 60 seconds (60000 ms), across all callers,
                        // before the next try.
                        AppShell.RefreshStopwatch.Restart();
                        // Only a token that has not yet expired is refreshed; an expired one is
                        // left as is, and Verify still returns true.
                        if (model.Authorization.ExpiresUtc > DateTime.UtcNow)
                        {
                            var responseData = await WebApiClient.GET<AuthorizationDataModel>(@"/api/auth/refresh", string.Empty, new RestSharp.JsonParameter[]
                            {
                                new RestSharp.JsonParameter("refreshToken", model.Authorization.RefreshToken),
                            });
                            var newAuthorization = responseData.Data;
                            if (newAuthorization != null)
                            {
                                model.Authorization = newAuthorization;
                                // Written back to Settings.LoginUser so later authorized requests
                                // read the new access token.
                                Settings.LoginUser = model;
                            }
                        }
                    }
                }
                catch { }
            }
            // Also reached when the refresh throws, since the empty catch discards the error, and
            // when Authorization is null.
            Consts.IsAuthorization = true;
            return true;
        }
    }
}
