/*
 * Runs a PDF study session. Shell query values supply the ids and the file path, InitData starts
 * the session on the server, keeps the returned model and loads the file bytes into a stream for
 * the viewer. UpdatePlayProgress, PlayPdfEnd and EndPlay report reading time and page, completion,
 * and leaving, using the record ids from that model, so they depend on InitData having succeeded.
 * The progress command is enabled only after the model arrives with a BeginToEndCount of zero.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Models;
using RestSharp;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace MelmeLor.Training.App.ViewModels.MyTraining
{
    /// <summary>
    /// Each navigation query key fills the property of the same name, and these must be set before
    /// InitData sends them.
    /// </summary>
    [QueryProperty(nameof(Id), nameof(Id))]
    [QueryProperty(nameof(PlanId), nameof(PlanId))]
    [QueryProperty(nameof(UserId), nameof(UserId))]
    [QueryProperty(nameof(File), nameof(File))]
    public class PlayerPDFViewModel : BaseViewModel
    {
        #region property

        public long Id { get; set; }
        public long PlanId { get; set; }
        /// <summary>
        /// Received from the query, but the start request sends the logged-in user's id instead.
        /// </summary>
        public long UserId { get; set; }
        public string File { get; set; }

        private string _summaryInfo;
        private string _countdown;
        /// <summary>
        /// Replaced on every InitData by a new MemoryStream over the downloaded bytes.
        /// </summary>
        private Stream _pdfDocumentStream;
        private bool _showCountdown;

        public string SummaryInfo
        {
            get => _summaryInfo;
            set => SetProperty(ref _summaryInfo, value);
        }

        public bool ShowCountdown
        {
            get => _showCountdown;
            set => SetProperty(ref _showCountdown, value);
        }

        public string Countdown
        {
            get => _countdown;
            set => SetProperty(ref _countdown, value);
        }

        public PlayPdfDataModel PlayPdfDataModel { get; set; }


        public Stream PdfDocumentStream
        {
            get => _pdfDocumentStream;
            set => SetProperty(ref _pdfDocumentStream, value);
        }

        public Command ShowProgressCommand { get; set; }

        #endregion

        #region constructor

        public PlayerPDFViewModel()
        {
            Title = "PDF在线学习";
            // Disabled until a model is loaded. After that it is enabled only when BeginToEndCount
            // is 0, so a count of 1 keeps it disabled.
            ShowProgressCommand = new Command(OnShowProgressCommand, (b) => PlayPdfDataModel != null && PlayPdfDataModel.BeginToEndCount == 0);
            // Initial display text, which this class does not change afterwards.
            Countdown = "00:00:00";
        }

        #endregion

        #region Command

        private void OnShowProgressCommand(object obj)
        {
            if (obj is SfPopupLayout popupLayout)
            {
                // The command parameter must be the popup layout; Show(0, 0) places it at
                // coordinates 0,0.
                popupLayout.Show(0, 0);
            }
        }

        #endregion

        #region Function

        public async Task InitData()
        {
            try
            {
                ShowLoading();
                var result = await WebApiClient.GET<PlayPdfDataModel>("/api/service/playPdfBegin", new JsonParameter[]{
                    new JsonParameter("trainingRecordId", Id),
                    new JsonParameter("planId", PlanId),
                    new JsonParameter("userId", Settings.LoginUser.Id)
                });
                PlayPdfDataModel = result.Data;
                // The progress command's CanExecute reads the model, so it is asked again.
                ShowProgressCommand.ChangeCanExecute();

                // The download runs only after the start call succeeds. If the download fails, the
                // model is already stored and the command already re-evaluated.
                byte[] fileBytes = await WebApiClient.DownloadFile(File);
                PdfDocumentStream = new MemoryStream(fileBytes);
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


        /// <summary>
        /// The values are sent exactly as passed; failures are shown but not rethrown, so the
        /// caller carries on.
        /// </summary>
        public async Task UpdatePlayProgress(int time, int pdfPageIndex)
        {
            try
            {
                await WebApiClient.GET<string>("/api/service/savePdfPlayTime", new RestSharp.JsonParameter[]{
                    new RestSharp.JsonParameter("trainingRecordId", PlayPdfDataModel.TrainingRecordId),
                    new RestSharp.JsonParameter("learningRecordId", PlayPdfDataModel.LearningRecordId),
                    new RestSharp.JsonParameter("time", time),
                     new RestSharp.JsonParameter("pdfPageIndex", pdfPageIndex)
                });
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(ex);
            }
        }

        public async Task PlayPdfEnd()
        {
            try
            {

                var result = await WebApiClient.GET<string>("/api/service/playPdfEnd", new RestSharp.JsonParameter[]{
                    new RestSharp.JsonParameter("trainingRecordId", PlayPdfDataModel.TrainingRecordId),
                    new RestSharp.JsonParameter("learningRecordId", PlayPdfDataModel.LearningRecordId)
                });

                // The server's message is shown as an alert whatever it says.
                ShowAlertMessage(result.Message);
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(ex);
            }
        }

        public async Task EndPlay()
        {
            try
            {
                // Any failure is swallowed, so leaving the page never shows an error.
                await WebApiClient.GET<string>("/api/service/allPlayEnd", new RestSharp.JsonParameter[]{
                    new RestSharp.JsonParameter("learningRecordId", PlayPdfDataModel.LearningRecordId)
                });
            }
            catch { }
        }

        #endregion
    }
}
