/*
 * Runs a video study session. InitData sends the record id, plan and file to get a ready model
 * whose LearningRecordId every later call needs. VideoUpdateTime reports the play position,
 * VideoPlayEnd reports completion and asks the user whether to rewatch or exit, and EndPlay
 * reports leaving. Id, PlanId and File must be set before InitData, since they are sent as given.
 */
using System;
using System.Threading.Tasks;
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Models;
using RestSharp;

namespace MelmeLor.Training.App.ViewModels.MyTraining
{
    public class PlayerVideoViewModel : BaseViewModel
    {
        public long Id { get; set; }
        public long PlanId { get; set; }
        public long UserId { get; set; }
        public string File { get; set; }

        private PlayerVideoReadyDataModel _readyDataModel;

        public PlayerVideoReadyDataModel ReadyDataModel
        {
            get => _readyDataModel;
            set => SetProperty(ref _readyDataModel, value);
        }

        public PlayerVideoViewModel()
        {
            Title = "在线学习";
        }

        public async Task InitData()
        {
            try
            {
                ShowLoading();
                var result = await WebApiClient.GET<PlayerVideoReadyDataModel>("/api/service/playerVideoReady", new JsonParameter[]{
                    new JsonParameter("recordId",Id),
                    new JsonParameter("planId",PlanId),
                    new JsonParameter("file",File)
                });
                // The assignment raises change notification so bound views see the ready data.
                ReadyDataModel = result.Data;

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

        public async Task VideoUpdateTime(double currentTime)
        {
            try
            {
                // The position is sent as the raw double passed in, alongside both record ids.
                await WebApiClient.GET<string>("/api/service/playerVideoUpdateTime", new RestSharp.JsonParameter[]{
                    new RestSharp.JsonParameter("recordId",Id),
                    new RestSharp.JsonParameter("learningRecordId",ReadyDataModel.LearningRecordId),
                    new RestSharp.JsonParameter("time",currentTime)
                });
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(ex);
            }
            finally
            {
                await Task.CompletedTask;
            }
        }

        /// <summary>
        /// There is no try/catch, so a server failure or a missing ReadyDataModel reaches the
        /// caller. The action is handed to the alert with both button labels so it can act on the
        /// user's choice.
        /// </summary>
        public async Task VideoPlayEnd(Action<bool> action)
        {
            var result = await WebApiClient.GET<string>("/api/service/playerVideoEnd", new JsonParameter[]{
                new JsonParameter("recordId",Id),
                new JsonParameter("learningRecordId",ReadyDataModel.LearningRecordId)
            });
            ShowAlertMessage(new DisplayAlertArgs(result.Message, "重新观看", "退出", action));
        }

        public async Task EndPlay()
        {
            try
            {
                // Failures are swallowed, so leaving never surfaces an error.
                await WebApiClient.GET<string>("/api/service/allPlayEnd", new JsonParameter[]{
                    new JsonParameter("learningRecordId",ReadyDataModel.LearningRecordId)
                });
            }
            catch { }
        }
    }
}
