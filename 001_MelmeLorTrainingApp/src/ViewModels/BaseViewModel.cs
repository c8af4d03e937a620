/*
 * Base view model that pages bind to: each bindable property goes through SetProperty, which
 * raises PropertyChanged only when the value really changes. The constructor builds the refresh,
 * load-more, back, scan and filter commands; subclasses fill in OnRefresh, OnLoadMore and
 * CanLoadMore, which those commands call. Errors and alerts are not shown here but sent as
 * DisplayAlertArgs over MessagingCenter, with the current AppShell as sender. A static flag,
 * shared by every view model, holds back repeated login-expiry alerts until the user has answered
 * the first one.
 */
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Common.AuthorizationVerify;
using MelmeLor.Training.App.Views;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace MelmeLor.Training.App.ViewModels
{
    /// <summary>
    /// BaseViewModel
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        bool _isEmpty;
        bool _isLoading;
        bool _isRefreshing;
        string title = string.Empty;
        string _loadingText;

        /// <summary>
        /// 监听用户是否有点击过扫码页的权限弹窗
        /// </summary>
        public static bool IsShowUnauthorizedException = false;

        /// <summary>
        /// Starts false and is set to true by FilterCommand; nothing in this class sets it back to
        /// false.
        /// </summary>
        bool _filterVisible;

        /// <summary>
        /// 分页起始页
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 分页大小
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public Int64 TotalCount { get; set; }

        /// <summary>
        /// 是否正在刷新数据
        /// </summary>
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        /// <summary>
        /// 加载
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }
        
        /// <summary>
        /// 全局加载文本
        /// </summary>
        public string LoadingText
        {
            get => _loadingText;
            set => SetProperty(ref _loadingText, value);
        }

        /// <summary>
        /// 是否有数据
        /// </summary>
        public bool IsEmpty
        {
            get => _isEmpty;
            set => SetProperty(ref _isEmpty, value);
        }

        /// <summary>
        /// 通用搜索过滤器
        /// </summary>
        public bool FilterVisible
        {
            get => _filterVisible;

            set => SetProperty(ref _filterVisible, value);
        }

        /// <summary>
        /// 全局刷新命令
        /// </summary>
        public Command RefreshCommand { get; set; }

        /// <summary>
        /// 加载更多命令
        /// </summary>
        public Command<object> LoadMoreCommand { get; set; }

        /// <summary>
        /// 系统返回按钮命令
        /// </summary>
        public Command BackButtonCommand { get; set; }

        /// <summary>
        /// 扫描按钮命令
        /// </summary>
        public Command ScanCommand { get; set; }

        /// <summary>
        /// 筛选命令
        /// </summary>
        public virtual Command FilterCommand { get; set; }

        /// <summary>
        /// BaseViewModel 构造函数
        /// </summary>
        public BaseViewModel()
        {
            // Runs before any view has bound to the model, so it only fills the backing field with
            // the default text.
            RestoreLoadingText();

            RefreshCommand = new Command(OnRefresh);

            // CanLoadMore is the command's can-execute check; Command asks it again only when
            // ChangeCanExecute is called.
            LoadMoreCommand = new Command<object>(OnLoadMore, CanLoadMore);

            BackButtonCommand = new Command(OnBackButtonClicked);

            ScanCommand = new Command(async () =>
            {
                // Only the first scan on Android shows the permission explanation popup first. Its
                // callback clears IsFirstScan before opening ScanPage, so later scans, and every
                // scan on other platforms, open ScanPage directly.
                if(Settings.IsFirstScan && Device.RuntimePlatform == Device.Android)
                {
                    await PopupNavigation.Instance.PushAsync(new PermissionSpecification(async()=> 
                    {
                        Settings.IsFirstScan = false;
                        await Shell.Current.Navigation.PushAsync(new ScanPage());
                    }));
                }
                else
                {
                    await Shell.Current.Navigation.PushAsync(new ScanPage());
                }
            });

            FilterVisible = false;

            FilterCommand = new Command(() =>
            {
                // The keyboard is hidden only when the filter is opening; if it is already open,
                // the set below is equal to the stored value and raises no notification.
                if(!FilterVisible)
                {
                    DependencyService.Get<IShare>().HideKeyboard();
                }

                FilterVisible = true;
            });
        }

        /// <summary>
        /// 系统返回按下时触发
        /// </summary>
        protected async void OnBackButtonClicked()
        {
            // Pops the top page of the current Shell navigation stack.
            await Shell.Current.Navigation.PopAsync();
        }

        /// <summary>
        /// 属性值改变
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="backingStore"></param>
        /// <param name="value"></param>
        /// <param name="propertyName"></param>
        /// <param name="onChanged"></param>
        /// <returns></returns>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            // An equal value returns false and neither runs onChanged nor raises the event, so
            // setting IsLoading to false twice notifies bindings once.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // onChanged runs after the new value is stored but before PropertyChanged fires, so it
            // already sees the new value.
            onChanged?.Invoke();

            OnPropertyChanged(propertyName);
            return true;
        }

        #region  Public virtual
        /// <summary>
        /// 刷新执行
        /// </summary>
        public virtual void OnRefresh()
        {
        }

        /// <summary>
        /// 加载更多执行
        /// </summary>
        /// <param name="obj"></param>
        public virtual void OnLoadMore(object obj)
        {
        }

        /// <summary>
        /// 允许加载更多？
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public virtual bool CanLoadMore(object obj)
        {
            // By default load-more is always allowed; subclasses override this to stop paging, for
            // example once TotalCount is reached.
            return true;
        }

        #endregion

        #region  Public method

        /// <summary>
        /// 还原加载文本
        /// </summary>
        public void RestoreLoadingText()
        {
            // Puts back the default loading text after a page has shown a custom one.
            LoadingText = "数据加载中...";
        }

        /// <summary>
        /// 显示加载
        /// </summary>
        /// <param name="loadingText">全局加载文本</param>
        public void ShowLoading(string loadingText="")
        {
            // The text goes straight to LoadingUtil; neither LoadingText nor IsLoading is changed
            // here.
            LoadingUtil.Show(loadingText);
        }

        /// <summary>
        /// 关闭加载
        /// </summary>
        public void CloseLoading()
        {
            // Both flags are cleared so that a busy indicator and a pull-to-refresh spinner bound
            // to them both stop before the overlay is hidden.
            IsLoading = false;
            IsRefreshing = false;

            LoadingUtil.Hide();
        }

        /// <summary>
        /// 全局处理异常消息  捕获statusCode为200但是success为false的情况
        /// </summary>
        public void ShowExceptionMessage(Exception ex)
        {
            // Same as the two-argument overload with no callback to run after the alert.
            ShowExceptionMessage(ex,null);
        }

        /// <summary>
        /// 全局处理异常消息  捕获statusCode为200但是success为false的情况
        /// </summary>
        public void ShowExceptionMessage(Exception ex, Action<bool> callback)
        {
            // In this branch the caller's callback is ignored; the alert's own handler logs the
            // user out instead.
            if(ex is UnauthorizedException) // 处理业务异常

            {
                // The flag is static, so while one login-expiry alert is open, the same exception
                // from any other view model is dropped.
                if (IsShowUnauthorizedException)                
                    return;
                
                IsShowUnauthorizedException = true;

                // 处理用户登录失效时，点击确定按钮后，清除缓存的用户登录信息
                ShowAlertMessage(new DisplayAlertArgs(ex.Message, async (b) =>
                {
                    // The flag is cleared first so that a later expiry can show an alert again.
                    IsShowUnauthorizedException = false;

                    Settings.Logout();

                    await WebApiAuthorization.GoToLoginPage();
                }));
            }
            else if(ex is WebException webEx) //httpClient当成webException处理了
            {
                // A timeout shows a fixed message that the network connection timed out; every
                // other WebException status shows the exception's own message.
                if(webEx.Status == WebExceptionStatus.Timeout)
                {
                    // The subscriber for GLOBAL_MESSAGE_FLAG displays the alert and is handed the
                    // callback together with the text.
                    MessagingCenter.Send(Application.Current.MainPage as AppShell, MessagingCenterNames.GLOBAL_MESSAGE_FLAG, new DisplayAlertArgs("网络连接超时", callback));

                    return;
                } 

                MessagingCenter.Send(Application.Current.MainPage as AppShell, MessagingCenterNames.GLOBAL_MESSAGE_FLAG, new DisplayAlertArgs(ex?.Message, callback));
            }
            else //全局统一显示异常信息
            {
                MessagingCenter.Send(Application.Current.MainPage as AppShell, MessagingCenterNames.GLOBAL_MESSAGE_FLAG, new DisplayAlertArgs(ex?.Message, callback));
            }
        }

        /// <summary>
        /// 显示警报消息
        /// </summary>
        /// <param name="args"></param>
        public void ShowAlertMessage (DisplayAlertArgs args)
        {
            // Every alert in this class goes out on this one channel; the AppShell's subscriber
            // does the actual display.
            MessagingCenter.Send(Application.Current.MainPage as AppShell, MessagingCenterNames.GLOBAL_MESSAGE_FLAG, args);
        }

        /// <summary>
        /// 显示警报消息
        /// </summary>
        /// <param name="message"></param>
        public void ShowAlertMessage(string message)
        {
            // Wraps plain text into the arguments object for the overload above.
            ShowAlertMessage(new DisplayAlertArgs(message));
        }
        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// 属性改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知属性改变
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            try
            {
                // An exception thrown by a subscriber is caught and discarded here, so a property
                // setter never fails because of notification.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
