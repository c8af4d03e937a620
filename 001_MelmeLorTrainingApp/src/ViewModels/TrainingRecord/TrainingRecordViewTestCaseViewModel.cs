/*
 * Loads one exam paper's file for display. InitData fetches the bytes for the Id received from the
 * Shell query and wraps them in a MemoryStream set on PdfDocumentStream, which notifies bound
 * views. OnRefresh runs the same load again.
 */
using MelmeLor.Training.App.Common;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MelmeLor.Training.App.ViewModels.TrainingRecord
{
    [QueryProperty(nameof(Id), nameof(Id))]
    public class TrainingRecordViewTestCaseViewModel : BaseViewModel
    {
        private Stream _pdfDocumentStream;

        public long Id { get; set; }

        public TrainingRecordViewTestCaseViewModel()
        {
            Title = "查看考试试卷";
        }

        public Stream PdfDocumentStream { get { return _pdfDocumentStream; } set { SetProperty(ref _pdfDocumentStream, value); } }

        public async Task InitData()
        {
            try
            {
                ShowLoading("试卷加载中...");

                IsLoading = true;

                // Fetched from the WebApiClient.TrainingUrl host, with the Id sent as
                // examRecordId.
                var fileBytes = await WebApiClient.GetStream(WebApiClient.TrainingUrl, "/training/gettestpaper.html", new RestSharp.JsonParameter("examRecordId", Id));
                // The whole file is held in memory; a failed request leaves the previous stream in
                // place.
                PdfDocumentStream = new MemoryStream(fileBytes);
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(ex);
            }
            finally
            {
                IsLoading = false;

                IsRefreshing = false;

                // Closes the overlay opened by ShowLoading, on success or failure.
                CloseLoading();
            }
        }

        public async override void OnRefresh()
        {
            await InitData();
        }
    }
}
