/*
 * Tests signing up for a training by QR code from the home page's scan button. OpenScanner signs
 * in and passes the camera explanation page, and Show renders a text as a QR code and feeds it to
 * the scanner view as one camera frame. The Facts then check in the Lms store whether a
 * registration was made. A plan code registers once, a refused plan shows the server's message, a
 * code that is not a plan is rejected, and the explanation page keeps appearing until it has been
 * confirmed.
 */
using System.Linq;
using MelmeLor.Training.App.Views;
using MelmeLor.Training.App.Views.MyTraining;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xunit;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace MelmeLor.Training.Tests
{
    public class ScanTests
    {
        /// <summary>Signs in, taps the home page's scan button and agrees to the explanation.</summary>
        static Phone OpenScanner()
        {
            var phone = Phone.SignedIn();
            phone.Tap(phone.Named<SfButton>("ScanButton"));
            phone.On<PermissionSpecification>();
            phone.Tap(phone.Button("确认"));
            phone.On<ScanPage>();
            return phone;
        }

        /// <summary>Holds a QR code with that text in front of the camera.</summary>
        static void Show(Phone phone, string text)
        {
            // The QR code is 240 by 240 with UTF-8 text, so the Chinese plan names survive
            // encoding.
            var pixels = new BarcodeWriterPixelData { Format = BarcodeFormat.QR_CODE, Options = new ZXing.QrCode.QrCodeEncodingOptions { Width = 240, Height = 240, CharacterSet = "UTF-8" } }.Write(text);
            var scanner = phone.Named<ZXingScannerView>("ScannerView");
            phone.Ui(() => scanner.ShowFrame(pixels.Pixels, pixels.Width, pixels.Height));
            // After the frame is read the view has stopped scanning and analysing, so one code
            // gives one result.
            Assert.False(phone.Ui(() => scanner.IsScanning || scanner.IsAnalyzing));
        }

        [Fact]
        public void A_scanned_plan_registers_the_user_and_opens_the_next_page()
        {
            var lms = new Lms();
            Phone.Run(GetType(), nameof(ScanPlan));
            // Exactly one registration is made, so the offline tap in ScanPlan left none behind.
            Assert.Single(lms.Store.Registrations, r => r.PlanId == 20 && r.UserId == 1);
        }

        public static void ScanPlan()
        {
            var phone = OpenScanner();
            Show(phone, "{\"Id\":20,\"Name\":\"现场扫码安全培训\"}");
            phone.WaitUntil(() => phone.Page.FindByName<Label>("ResultLabel").Text == "本次培训主题：[现场扫码安全培训]，请确认！");
            // OK without network shows why and stays on the scan page.
            phone.Offline(() => phone.Tap(phone.Named<SfButton>("OKButton")));
            Assert.IsType<ScanPage>(phone.Page);
            phone.Tap(phone.Named<SfButton>("OKButton"));
            phone.On<ConfirmTrainingPage>();
            // The scan page is removed from the navigation stack, so going back does not return to
            // the scanner.
            Assert.DoesNotContain(phone.Ui(() => Shell.Current.Navigation.NavigationStack.ToList()), p => p is ScanPage);
        }

        [Fact]
        public void A_refused_plan_shows_the_servers_message_on_the_page()
        {
            var lms = new Lms();
            Phone.Run(GetType(), nameof(RefusedPlan));
            Assert.DoesNotContain(lms.Store.Registrations, r => r.PlanId == 21);
        }

        public static void RefusedPlan()
        {
            var phone = OpenScanner();
            Show(phone, "{\"Id\":21,\"Name\":\"内部定向培训\"}");
            phone.WaitUntil(() => phone.Page.FindByName<Label>("ResultLabel").Text == "该培训不接受扫码报名");
            // A refused plan hides the OK button and leaves only cancel.
            Assert.False(phone.Ui(() => phone.Page.FindByName<SfButton>("OKButton").IsVisible));
            phone.Tap(phone.Named<SfButton>("CancelButton"));
            phone.On<HomePage>();
        }

        [Fact]
        public void A_code_that_is_not_a_plan_is_refused_and_goes_back()
        {
            new Lms();
            Phone.Run(GetType(), nameof(InvalidCode));
        }

        public static void InvalidCode()
        {
            var phone = OpenScanner();
            // Readable QR text that is not a plan's JSON.
            Show(phone, "https://example.invalid/not-a-plan");
            phone.Answer("非法的二维码");
            phone.On<HomePage>();
        }

        [Fact]
        public void The_first_scan_explains_the_camera_once()
        {
            new Lms();
            Phone.Run(GetType(), nameof(ExplainedOnce));
        }

        public static void ExplainedOnce()
        {
            var phone = Phone.SignedIn();
            phone.Tap(phone.Named<SfButton>("ScanButton"));
            phone.On<PermissionSpecification>();
            // Closing with 关闭 returns home without opening the scanner and does not count as
            // agreement, so the explanation appears again.
            phone.Tap(phone.Button("关闭"));
            phone.On<HomePage>();
            phone.Tap(phone.Named<SfButton>("ScanButton"));
            phone.On<PermissionSpecification>();
            phone.Tap(phone.Button("确认"));
            phone.On<ScanPage>();
            phone.Tap(phone.Named<SfButton>("CancelButton"));
            phone.On<HomePage>();
            phone.Tap(phone.Named<SfButton>("ScanButton"));
            // Once the explanation has been confirmed, the scan button opens the scanner directly.
            phone.On<ScanPage>();
        }
    }
}
