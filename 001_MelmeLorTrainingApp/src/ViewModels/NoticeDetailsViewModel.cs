/*
 * Shows one system notice. Shell fills Id from the query string, and InitData fetches the notice
 * with that Id and exposes its Url as HtmlSource for the page to display. CurrentBackCommand
 * navigates to the notice list route rather than popping the stack.
 */
using System;
using System.Timers;

using Xamarin.Forms;

using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Views;
using System.Threading.Tasks;

using RestSharp;

namespace MelmeLor.Training.App.ViewModels
{
    /// <summary>
    /// Maps the query key "Id" to the Id property; SystemNoticeViewModel builds the same key with
    /// nameof.
    /// </summary>
    [QueryProperty(nameof(Id), nameof(Id))]
    public class NoticeDetailsViewModel : BaseViewModel
    {
        string _htmlSource;

        public NoticeDetailsViewModel()
        {
            Title = "公告详情";

            CurrentBackCommand = new Command(async () => await Shell.Current.GoToAsync(nameof(SystemNoticePage)));
        }


        public long Id { get; set; }
        public Command CurrentBackCommand { get; set; }

        /// <summary>
        /// 网页的地址
        /// </summary>
        public string HtmlSource
        {
            get { return _htmlSource; }
            set { SetProperty(ref _htmlSource, value); }
        }

        public async Task InitData()
        {
            try
            {
                ShowLoading(string.Empty);

                // InitData has to run after Shell has applied Id, otherwise the request is sent
                // with the default value 0.
                var apiResult = await WebApiClient.GET<SystemNoticeDataModel>("/api/service/getSystemNoticeById", new JsonParameter("id", Id));
                SystemNoticeDataModel item = apiResult.Data;
                // If the reply has no data, reading Url throws and the error is shown through the
                // catch below.
                HtmlSource = item.Url;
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
    }
}
