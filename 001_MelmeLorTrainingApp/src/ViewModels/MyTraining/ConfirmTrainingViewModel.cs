/*
 * Backs the base-info confirmation step for a registration whose Id arrives as a Shell query
 * property. InitData loads ConfirmBaseInfoDataModel for that Id. NextCommand is enabled only while
 * IsConfirm is true; it posts the confirmation and then navigates to ExamSummaryPage with the same
 * Id. Id has to be set by navigation before InitData or NextCommand run.
 */
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.Views.MyTraining;
using RestSharp;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelmeLor.Training.App.ViewModels.MyTraining
{
    [QueryProperty(nameof(Id), nameof(Id))]
    public class ConfirmTrainingViewModel : BaseViewModel
    {
        private ConfirmBaseInfoDataModel _dataModel;
        private bool _isConfirm;

        public long Id { get; set; }

        public ConfirmBaseInfoDataModel DataModel { get { return _dataModel; } set { SetProperty(ref _dataModel, value); } }

        /// <summary>
        /// Re-raising CanExecute on every set keeps the Next command's enabled state in step with
        /// IsConfirm.
        /// </summary>
        public bool IsConfirm { get { return _isConfirm; } set { SetProperty(ref _isConfirm, value); NextCommand.ChangeCanExecute(); } }

        public Command NextCommand { get; set; }

        public ConfirmTrainingViewModel()
        {
            NextCommand = new Command(async () =>
            {
                await OnNextCommand();
            }, () =>
            {
                return IsConfirm;
            });

            Title = "基本信息确认";
        }

        private async Task OnNextCommand()
        {
            try
            {
                ShowLoading("信息确认中...");

                var result = await WebApiClient.POST<string>("/api/service/confirmBaseInfo", new RestSharp.JsonParameter("id", Id));

                // Navigation happens only when the response is not an error; an error result
                // leaves the user on this page without a message from this method.
                if (!result.IsError)
                {
                    await Shell.Current.GoToAsync($"{nameof(ExamSummaryPage)}?{nameof(ExamSummaryViewModel.Id)}={Id}");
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

        public async Task InitData()
        {
            try
            {
                IsLoading = true;

                // The Id is sent as registerId, and DataModel takes result.Data exactly as
                // returned.
                var result = await WebApiClient.GET<ConfirmBaseInfoDataModel>("/api/service/getConfirmBaseInfo", new RestSharp.JsonParameter("registerId", Id));

                DataModel = result.Data;
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(ex);
            }
            finally
            {
                IsLoading = false;

                // Clearing IsRefreshing here ends a refresh started through OnRefresh even when
                // loading fails.
                IsRefreshing = false;
            }
        }

        public async override void OnRefresh()
        {
            await InitData();
        }
    }
}
