/*
 * Opens a packaged course in a web view. InitData builds SourceUrl from TrainingUrl and the
 * query-supplied ids and file, then registers the session with the same ready endpoint the video
 * player uses to get a LearningRecordId. PlayerEnd reports completion with that id and the record
 * Id, so it depends on InitData having succeeded.
 */
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Models;
using RestSharp;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MelmeLor.Training.App.ViewModels.MyTraining
{
    [QueryProperty(nameof(Id), nameof(Id))]
    [QueryProperty(nameof(PlanId), nameof(PlanId))]
    [QueryProperty(nameof(UserId), nameof(UserId))]
    [QueryProperty(nameof(File), nameof(File))]
    public class PlayerZipViewModel : BaseViewModel
    {
        public long Id { get; set; }
        public long PlanId { get; set; }
        public long UserId { get; set; }
        public string File { get; set; }

        private string _sourceUrl;

        public string SourceUrl
        {
            get => _sourceUrl;
            set => SetProperty(ref _sourceUrl, value);
        }

        /// <summary>
        /// A plain auto-property without change notification, read only by PlayerEnd.
        /// </summary>
        public PlayerVideoReadyDataModel ReadyDataModel { get; set; }

        public PlayerZipViewModel()
        {
            Title = "在线学习";
        }

        public async Task InitData()
        {
            try
            {
                ShowLoading();
                // Built before the request, so the web view has a URL even if the ready call
                // fails. With Id 5, PlanId 7, UserId 9 and File "a.zip", the query becomes
                // "id=5&planId=7&userId=9&file=a.zip".
                SourceUrl = WebApiClient.TrainingUrl + $"/WeixinWebView/ViewZip?id={Id}&planId={PlanId}&userId={UserId}&file={File}";
                var result = await WebApiClient.GET<PlayerVideoReadyDataModel>("/api/service/playerVideoReady", new JsonParameter[]{
                    new JsonParameter("recordId",Id),
                    new JsonParameter("planId",PlanId),
                    new JsonParameter("file",File)
                });
                ReadyDataModel = result.Data;

            }
            catch (System.Exception ex)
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

        /// <summary>
        /// There is no try/catch, so failures reach the caller, and the returned data is discarded.
        /// </summary>
        public async Task PlayerEnd()
        {
            await WebApiClient.GET<PlayerVideoReadyDataModel>("/api/service/playerVideoEnd", new JsonParameter[]{
                new JsonParameter("recordId",Id),
                new JsonParameter("learningRecordId",ReadyDataModel.LearningRecordId)
            });
        }
    }
}
