/*
 * Downloads an update package from the URL held in the data model to a fixed file in the platform
 * download directory, and exposes the byte counts and percentage for binding. BeginDownload
 * prepares the target file, starts an asynchronous WebClient download and sets the static
 * UpdateTaskRun flag. The completion handler clears the flag and then either installs the file
 * through the platform share service or reports the error. It closes the popup in both cases.
 */
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Models;
using Rg.Plugins.Popup.Extensions;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using Xamarin.Forms;

namespace MelmeLor.Training.App.ViewModels
{
	public class DownloadViewModel : BaseViewModel
	{
		public DownloadViewModel() { }
		public DownloadViewModel(AppAutoUpdateDataModel data)
		{
			DataModel = data;
		}

		/// <summary>
		/// Static, so every instance shares it; it is set only once the download has started and is
		/// cleared by either completion path.
		/// </summary>
		public static bool UpdateTaskRun;

		private AppAutoUpdateDataModel _dataModel;
		public AppAutoUpdateDataModel DataModel
		{
			get => _dataModel;
			set => SetProperty(ref _dataModel, value);
		}

		private long bytesReceived;
		public long BytesReceived
		{
			get => bytesReceived;
			set => SetProperty(ref bytesReceived, value);
		}

		private long totalBytesToReceive;
		public long TotalBytesToReceive
		{
			get => totalBytesToReceive;
			set => SetProperty(ref totalBytesToReceive, value);
		}

		private int progressPercentage;
		public int ProgressPercentage
		{
			get => progressPercentage;
			set => SetProperty(ref progressPercentage, value);
		}

		/// <summary>
		/// Returns as soon as the download is queued; progress and the result arrive later through
		/// the two handlers.
		/// </summary>
		public async void BeginDownload()
		{

			try
			{
				var dataPath = DependencyService.Get<IShare>().GetDownloadDirectory();
				var fileTargetInstall = Path.Combine(dataPath, "com.belrerel.training.apk");

				// A missing directory is created, otherwise any leftover package from an earlier
				// run is removed first.
				if (!Directory.Exists(dataPath))
				{
					Directory.CreateDirectory(dataPath);
				}
				else if (File.Exists(fileTargetInstall))
				{
					File.Delete(fileTargetInstall);
				}

				var client = new WebClient() { Credentials = CredentialCache.DefaultCredentials };
				client.DownloadProgressChanged += Client_DownloadProgressChanged;
				client.DownloadFileCompleted += Client_DownloadFileCompleted;

				// The target path doubles as the user state so the completion handler can read it
				// back.
				client.DownloadFileAsync(new Uri(DataModel.FilePath, UriKind.RelativeOrAbsolute), fileTargetInstall, fileTargetInstall);
				UpdateTaskRun = true;
			}
			catch (Exception e)
			{
				await Shell.Current.Navigation.PopPopupAsync();
				ShowExceptionMessage(e);
			}
		}

		private void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				// A failed download ends the update too, so the popup closes and a later update can start.
				UpdateTaskRun = false;
				_ = Shell.Current.Navigation.PopPopupAsync();
				ShowExceptionMessage(e.Error);
				return;
			}
			UpdateTaskRun = false;
			// UserState is the target path passed to DownloadFileAsync.
			DependencyService.Get<IShare>().Install(e.UserState.ToString());

			_ = Shell.Current.Navigation.PopPopupAsync();
		}

		/// <summary>
		/// Raised repeatedly while bytes arrive; each property change notifies bound views.
		/// </summary>
		private void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			BytesReceived = e.BytesReceived;
			TotalBytesToReceive = e.TotalBytesToReceive;
			ProgressPercentage = e.ProgressPercentage;
		}
	}
}
