/*
 * Sends the app's HTTP requests through RestSharp and WebClient and turns the responses into
 * results or exceptions. Each call runs on a thread-pool task and builds a fresh RestClient
 * through Instance, which fails first when the device has no internet. The JSON helpers share one
 * response rule. A 200 deserializes a ResponseData and throws its Message when IsError is set, and
 * a 401 throws UnauthorizedException. Any other status throws the transport exception or the
 * status line. Authorized calls read the bearer token from Settings.LoginUser at request time, so
 * a token refreshed by PageAuthorization.Verify is used by the next call.
 */
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.ViewModels;
using RestSharp;
using System;
using System.ComponentModel;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MelmeLor.Training.App.Common
{
    /// <summary>
    /// The three base URLs are read once from environment variables when the class is first used,
    /// falling back to the built-in defaults.
    /// </summary>
    public static class WebApiClient
    {
        /// <summary>
        /// 接口域名地址
        /// </summary>
        public static readonly string BaseApiUrl = Environment.GetEnvironmentVariable("LMS_API_URL") ?? @"https://api.lms.example";

        /// <summary>
        /// 站点根域名地址
        /// </summary>
        public static readonly string BaseSiteUrl = Environment.GetEnvironmentVariable("LMS_SITE_URL") ?? @"https://www.lms.example";

        /// <summary>
        /// 培训站点地址（试卷、证书和课件包）
        /// </summary>
        public static readonly string TrainingUrl = Environment.GetEnvironmentVariable("LMS_TRAINING_URL") ?? @"https://training.example";

        /// <summary>
        /// Called at the start of every request. The connectivity check throws a plain Exception
        /// with a user-facing message before any connection is attempted. SecurityProtocol is a
        /// process-wide setting and is set again on each call. Both timeouts are in milliseconds:
        /// 60 * 1000 is 60 seconds.
        /// </summary>
        internal static RestClient Instance(string url)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                throw new Exception("网络未连接，请检查您的网络设置！");
            }
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            return new RestClient(url)
            {
                Timeout = 60 * 1000,
                ReadWriteTimeout = 60 * 1000,
            };
        }

        /// <summary>
        /// An HTTP error status carries no exception or error message, so its status line, such
        /// as "404 Not Found", describes the failure.
        /// </summary>
        static string StatusLine(IRestResponse data) => $"{(int)data.StatusCode} {data.StatusDescription}";

        /// <summary>
        /// 匿名请求
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="uriString"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static Task<ResponseData<T>> GetAllowAnonymous<T>(string uriString, params JsonParameter[] parameters) where T : class
        {
            // Task.Run moves the blocking Execute off the caller's thread. Every exception below,
            // including the offline one from Instance, comes out as a faulted task when awaited.
            return Task.Run(() =>
            {
                var client = Instance(BaseApiUrl);
                var request = new RestRequest(new Uri(uriString, UriKind.Relative), Method.GET);
                request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
                //添加参数
                foreach (var item in parameters)
                {
                    // Parameters go in the query string as ToString() text; a null Value throws
                    // NullReferenceException inside the task.
                    request.AddQueryParameter(item.Name, item.Value.ToString());
                }
                var data = client.Execute(request);
                if (data.StatusCode == HttpStatusCode.OK)
                {
                    // A 200 can still carry a server-side error: IsError turns its Message into a
                    // plain Exception.
                    var entity = JSON.Deserialize<ResponseData<T>>(data.Content);
                    if (entity.IsError)
                    {
                        throw new Exception(entity.Message);
                    }
                    return entity;
                }
                else if (data.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // The 401 body is read only for ForcedOffline. When that flag is set, the
                    // server's Message is thrown; otherwise a fixed login-required message is
                    // thrown.
                    var entity = JSON.Deserialize<ResponseData<T>>(data.Content);
                    if (entity.ForcedOffline)
                    {
                        throw new UnauthorizedException(entity.Message);
                    }
                    throw new UnauthorizedException("用户授权信息丢失，请登录后再操作。");
                }
                // Reached for transport failures such as timeouts, where RestSharp fills
                // ErrorException, and for any other status. For example, a 500 with no exception
                // becomes an Exception whose message is 500 followed by the status description.
                throw data.ErrorException ?? new Exception(StatusLine(data));
            });
        }

        /// <summary>
        /// 授权请求
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="uriString"></param>
        /// <param name="token"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static Task<ResponseData<T>> GET<T>(string uriString, string token, params JsonParameter[] parameters) where T : class
        {
            // Same flow as GetAllowAnonymous plus an Authorization header built from the token the
            // caller passes in, rather than the stored one.
            return Task.Run(() =>
            {
                var client = Instance(BaseApiUrl);
                var request = new RestRequest(new Uri(uriString, UriKind.Relative), Method.GET);
                request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
                request.AddHeader("Authorization", "Bearer " + token);
                //添加参数
                foreach (var item in parameters)
                {
                    request.AddQueryParameter(item.Name, item.Value.ToString());
                }
                var data = client.Execute(request);
                if (data.StatusCode == HttpStatusCode.OK)
                {
                    var entity = JSON.Deserialize<ResponseData<T>>(data.Content);
                    if (entity.IsError)
                    {
                        throw new Exception(entity.Message);
                    }
                    return entity;
                }
                else if (data.StatusCode == HttpStatusCode.Unauthorized)
                {
                    var entity = JSON.Deserialize<ResponseData<T>>(data.Content);
                    if (entity.ForcedOffline)
                    {
                        throw new UnauthorizedException(entity.Message);
                    }
                    throw new UnauthorizedException("用户授权信息丢失，请登录后再操作。");
                }
                throw data.ErrorException ?? new Exception(StatusLine(data));
            });
        }

        /// <summary>
        /// 授权请求
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="uriString"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static Task<ResponseData<T>> GET<T>(string uriString, params JsonParameter[] parameters) where T : class
        {
            // This check runs on the calling thread before any task exists. A missing login
            // therefore throws straight out of the call, not through the returned task as in POST
            // and PostPager.
            if (Settings.LoginUser == null || Settings.LoginUser.Authorization == null)
            {
                throw new UnauthorizedException("用户授权信息丢失，请登录后再操作。");
            }
            return GET<T>(uriString, Settings.LoginUser.Authorization.AccessToken, parameters);
        }

        /// <summary>
        /// Returns the raw body bytes from DownloadData without checking the status code or
        /// deserializing; baseUrl chooses which host the relative path is sent to.
        /// </summary>
        public static Task<byte[]> GetStream(string baseUrl, string uriString, params JsonParameter[] parameters)
        {
            try
            {
                return Task.Run(() =>
                {
                    // Here the login check sits inside the task, so a missing login faults the
                    // returned task.
                    if (Settings.LoginUser == null || Settings.LoginUser.Authorization == null)
                    {
                        throw new UnauthorizedException("用户授权信息丢失，请登录后再操作。");
                    }
                    var client = Instance(baseUrl);
                    var request = new RestRequest(new Uri(uriString, UriKind.Relative), Method.GET);
                    request.AddHeader("Content-Type", "application/octet-stream");
                    request.AddHeader("Authorization", "Bearer " + Settings.LoginUser.Authorization.AccessToken);
                    //添加参数
                    foreach (var item in parameters)
                    {
                        request.AddQueryParameter(item.Name, item.Value.ToString());
                    }
                    var data = client.DownloadData(request);
                    return data;
                });
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 浏览器直接文件下载
        /// </summary>
        /// <param name="url"></param>
        public static Task<byte[]> DownloadFile(string url)
        {
            try
            {
                // WebClient resolves a relative url against BaseSiteUrl and uses an absolute url
                // as given. It sends the default credentials, not the bearer token.
                return Task.Run(() =>
                {
                    using WebClient client = new WebClient()
                    {
                        Credentials = CredentialCache.DefaultCredentials,
                        BaseAddress = BaseSiteUrl
                    };
                    return client.DownloadData(url);
                });
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public static Task DownloadFile(string url, string fileName,
            Action<object, DownloadProgressChangedEventArgs> progressChanged,
            Action<object, AsyncCompletedEventArgs> completed)
        {
            try
            {
                // The returned task completes once the file is written. Both callbacks are
                // optional and receive the WebClient's own sender and event arguments.
                return Task.Run(async () =>
                {
                    using WebClient client = new WebClient()
                    {
                        Credentials = CredentialCache.DefaultCredentials,
                        BaseAddress = BaseSiteUrl
                    };
                    client.DownloadProgressChanged += (sender, args) => progressChanged?.Invoke(sender, args);
                    client.DownloadFileCompleted += (sender, args) => completed?.Invoke(sender, args);
                    // Only the asynchronous download raises the progress and completed events.
                    await client.DownloadFileTaskAsync(url, fileName);
                });
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 表单请求 授权
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="uriString"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static Task<ResponseData<T>> POST<T>(string uriString, params JsonParameter[] parameters) where T : class
        {
            return Task.Run(() =>
            {
                // The login check is inside the task, so a missing login surfaces only when the
                // task is awaited.
                if (Settings.LoginUser == null || Settings.LoginUser.Authorization == null)
                {
                    throw new UnauthorizedException("用户授权信息丢失，请登录后再操作。");
                }
                var client = Instance(BaseApiUrl);
                var request = new RestRequest(new Uri(uriString, UriKind.Relative), Method.POST);
                request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
                request.AddHeader("Authorization", "Bearer " + Settings.LoginUser.Authorization.AccessToken);
                //添加参数
                foreach (var item in parameters)
                {
                    // On a POST, GetOrPost parameters are sent as form fields in the body, with
                    // the value object passed to RestSharp unchanged.
                    request.AddParameter(item.Name, item.Value, ParameterType.GetOrPost);
                }
                var data = client.Execute(request);
                if (data.StatusCode == HttpStatusCode.OK)
                {
                    var entity = JSON.Deserialize<ResponseData<T>>(data.Content);
                    if (entity.IsError)
                    {
                        throw new Exception(entity.Message);
                    }
                    return entity;
                }
                else if (data.StatusCode == HttpStatusCode.Unauthorized)
                {
                    var entity = JSON.Deserialize<ResponseData<T>>(data.Content);
                    if (entity.ForcedOffline)
                    {
                        throw new UnauthorizedException(entity.Message);
                    }
                    throw new UnauthorizedException("用户授权信息丢失，请登录后再操作。");
                }
                throw data.ErrorException ?? new Exception(StatusLine(data));
            });
        }

        /// <summary>
        /// 表单请求 授权
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="uriString"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static Task<PageData<T>> PostPager<T>(string uriString, int pageIndex, int pageSize, params JsonParameter[] parameters) where T : class
        {
            return Task.Run(() =>
            {
                if (Settings.LoginUser == null || Settings.LoginUser.Authorization == null)
                {
                    throw new UnauthorizedException("用户授权信息丢失，请登录后再操作。");
                }
                var client = Instance(BaseApiUrl);
                var request = new RestRequest(new Uri(uriString, UriKind.Relative), Method.POST);
                request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
                request.AddHeader("Authorization", "Bearer " + Settings.LoginUser.Authorization.AccessToken);
                //添加参数
                foreach (var item in parameters)
                {
                    request.AddParameter(item.Name, item.Value, ParameterType.GetOrPost);
                }
                // pageSize and pageIndex are always appended after the caller's parameters.
                request.AddParameter("pageSize", pageSize, ParameterType.GetOrPost);
                request.AddParameter("pageIndex", pageIndex, ParameterType.GetOrPost);
                var data = client.Execute(request);
                if (data.StatusCode == HttpStatusCode.OK)
                {
                    // The body is a ResponseData wrapping a PageData. Only the inner PageData is
                    // returned, and a missing one throws, so a successful call never yields null.
                    var entity = JSON.Deserialize<ResponseData<PageData<T>>>(data.Content);
                    if (entity.IsError)
                    {
                        throw new Exception(entity.Message);
                    }
                    if (entity.Data == null)
                    {
                        throw new Exception("接口数据映射错误，请检查。");
                    }
                    return entity.Data;
                }
                else if (data.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Only ForcedOffline and Message are read from the 401 body, so it is parsed
                    // with the plain ResponseData type.
                    var entity = JSON.Deserialize<ResponseData<T>>(data.Content);
                    if (entity.ForcedOffline)
                    {
                        throw new UnauthorizedException(entity.Message);
                    }
                    throw new UnauthorizedException("用户授权信息丢失，请登录后再操作。");
                }
                // Other failures are rethrown as a plain Exception carrying RestSharp's error
                // message, or the status line of an HTTP error status.
                throw new Exception(data.ErrorMessage ?? StatusLine(data));
            });
        }
    }
}
