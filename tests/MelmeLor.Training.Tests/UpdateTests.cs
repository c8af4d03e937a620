/*
 * Tests the update check made at launch against the AppVersion in the Lms store. A newer version
 * prompts the user, downloads the package on DownloadPage and hands it to the installer as an
 * intent; the shared file behind that intent must match the server's APK byte for byte. A failed
 * download shows the HTTP error and closes its popup, and an equal version raises no alert at all.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using MelmeLor.Training.App.Views;
using Rg.Plugins.Popup.Services;
using Xunit;

namespace MelmeLor.Training.Tests
{
    public class UpdateTests
    {
        [Fact]
        public void A_newer_version_is_downloaded_and_handed_to_the_installer()
        {
            var lms = new Lms();
            var installed = (byte[])Phone.Run(GetType(), nameof(Upgrade));
            // The Fact fetches the same package directly so it can compare it with the bytes
            // handed to the installer.
            var apk = new HttpClient().GetByteArrayAsync(lms.Url + "/download/com.belrerel.training.apk").Result;
            Assert.Equal(65536, apk.Length);
            Assert.Equal(apk, installed);
        }

        public static byte[] Upgrade()
        {
            var phone = Phone.Launch();
            phone.Answer("检测到有新的版本，是否升级？");
            var page = phone.On<DownloadPage>();
            Assert.Contains("优化视频学习体验", phone.Ui(() => Phone.Tree(page).OfType<Xamarin.Forms.Label>().First(l => l.Text?.Contains("优化") == true).Text));
            var intent = phone.WaitFor(() => phone.Device.Intents.FirstOrDefault());
            Assert.Equal("application/vnd.android.package-archive", intent.Type);
            phone.WaitUntil(() => PopupNavigation.Instance.PopupStack.Count == 0);
            // The intent's Data is the key to the shared file the installer was given.
            return File.ReadAllBytes(phone.Device.SharedFiles[intent.Data.ToString()]);
        }

        [Fact]
        public void A_failed_download_closes_its_popup()
        {
            var lms = new Lms();
            // Pointing the version at a missing file makes the download fail with 404.
            lms.Store.AppVersion.FilePath = "/missing/com.belrerel.training.apk";
            Phone.Run(GetType(), nameof(FailedDownload));
        }

        public static void FailedDownload()
        {
            var phone = Phone.Launch();
            phone.Answer("检测到有新的版本，是否升级？");
            phone.Answer("(404) Not Found");
            phone.WaitUntil(() => PopupNavigation.Instance.PopupStack.Count == 0);
            Assert.Empty(phone.Device.Intents);
        }

        [Fact]
        public void An_equal_version_raises_no_alert()
        {
            var lms = new Lms();
            // 1.0.0 is also what the personal center shows as the app version, so no update is
            // offered.
            lms.Store.AppVersion.Version = "1.0.0";
            Phone.Run(GetType(), nameof(NoUpgrade));
        }

        public static void NoUpgrade()
        {
            var phone = Phone.Launch();
            phone.On<LoginPage>();
            // Gives the update check two seconds to run before asserting that no alert appeared.
            Thread.Sleep(2000);
            Assert.Empty(phone.Device.Screen.Alerts);
        }
    }
}
