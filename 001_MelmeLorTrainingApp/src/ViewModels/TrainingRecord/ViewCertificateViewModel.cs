/*
 * Loads a certificate file into PdfDocumentStream for the TrainingPlanRegisterId received from the
 * Shell query; TrainingRecordViewModel fills that query value with a row's EncryptionId. InitData
 * does the fetch and OnRefresh repeats it.
 */
using MelmeLor.Training.App.Common;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MelmeLor.Training.App.ViewModels.TrainingRecord
{
    [QueryProperty(nameof(TrainingPlanRegisterId), nameof(TrainingPlanRegisterId))]
    public class ViewCertificateViewModel : BaseViewModel
    {
        private Stream _pdfDocumentStream;

        /// <summary>
        /// Kept as the string received from the query and forwarded unchanged.
        /// </summary>
        public string TrainingPlanRegisterId { get; set; }

        public ViewCertificateViewModel()
        {
            Title = "查看证书";
        }

        public Stream PdfDocumentStream { get { return _pdfDocumentStream; } set { SetProperty(ref _pdfDocumentStream, value); } }

        public async Task InitData()
        {
            try
            {
                IsLoading = true;

                // Sent to the certificate handler on the TrainingUrl host as
                // trainingPlanRegisterId.
                var fileBytes = await WebApiClient.GetStream(WebApiClient.TrainingUrl, "/CertificatePDFHandler.ashx", new RestSharp.JsonParameter("trainingPlanRegisterId", TrainingPlanRegisterId));
                // A failed request leaves PdfDocumentStream as it was and only shows the error.
                PdfDocumentStream = new MemoryStream(fileBytes);
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(ex);
            }
            finally
            {
                IsLoading = false;

                // Ends a refresh started through OnRefresh, whether or not the load succeeded.
                IsRefreshing = false;

                await Task.CompletedTask;
            }
        }

        public async override void OnRefresh()
        {
            await InitData();
        }
    }
}
