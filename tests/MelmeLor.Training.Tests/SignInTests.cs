/*
 * Covers signing in, staying signed in across launches, and the ways a session ends. Scenarios run
 * in separate Phone.Run calls, so a Fact can change the Lms store between them. Settings.LoginUser
 * shows whether a user is stored, and what one run leaves there is what the next Phone.Launch
 * starts from. An expired token and a newer login elsewhere each lead to one alert and a return to
 * the login page, and a destroyed account is refused in the same way as a wrong password.
 */
using System.Linq;
using System.Net.Http;
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Views;
using MelmeLor.Training.App.Views.MyTraining;
using Xamarin.Forms;
using Xunit;

namespace MelmeLor.Training.Tests
{
    public class SignInTests
    {
        [Fact]
        public void Seed_user_signs_in_and_a_relaunch_opens_home()
        {
            new Lms();
            Phone.Run(GetType(), nameof(SignsIn));
            // The second launch starts on the home page because the first run left the user
            // stored.
            Phone.Run(GetType(), nameof(OpensHomeForStoredUser));
        }

        public static void SignsIn()
        {
            var phone = Phone.Launch();
            phone.On<LoginPage>();
            var login = phone.Button("登录");
            // The login button stays disabled until both the account and the password are filled
            // in.
            Assert.False(phone.Enabled(login));
            phone.Type(phone.Named<Entry>("AccountEntry"), "alice");
            Assert.False(phone.Enabled(login));
            phone.Type(phone.Named<Entry>("PasswordEntry"), "alice123");
            Assert.True(phone.Enabled(login));
            phone.Tap(login);
            phone.On<HomePage>();
            // Signing in hides the keyboard.
            Assert.False(phone.Device.Keyboard.Showing);
            Assert.Equal("alice", phone.Ui(() => Settings.LoginUser.Account));
        }

        public static void OpensHomeForStoredUser()
        {
            var phone = Phone.Launch();
            phone.On<HomePage>();
        }

        [Fact]
        public void Wrong_password_shows_the_servers_message()
        {
            new Lms();
            Phone.Run(GetType(), nameof(WrongPassword));
        }

        public static void WrongPassword()
        {
            var phone = Phone.Launch();
            phone.Type(phone.Named<Entry>("AccountEntry"), "alice");
            phone.Type(phone.Named<Entry>("PasswordEntry"), "wrong");
            phone.Tap(phone.Button("登录"));
            phone.Answer("用户名或密码错误");
            Assert.IsType<LoginPage>(phone.Page);
            // A failed sign-in stores no user.
            Assert.Null(phone.Ui(() => Settings.LoginUser));
        }

        [Fact]
        public void An_expired_token_alerts_once_and_logs_out()
        {
            var lms = new Lms();
            Phone.Run(GetType(), nameof(SignInOnly));
            // Every token is expired while the store's lock is held, between the sign-in run and
            // the next launch.
            lock (lms.Store) lms.Store.Tokens.ForEach(t => t.ExpiresUtc = System.DateTime.UtcNow.AddSeconds(-1));
            Phone.Run(GetType(), nameof(LoggedOutOnNextCall), "用户授权信息丢失，请登录后再操作。");
        }

        [Fact]
        public void A_newer_login_forces_the_old_session_offline()
        {
            var lms = new Lms();
            Phone.Run(GetType(), nameof(SignInOnly));
            // Signing in again over HTTP, outside the app, starts a newer session for alice.
            new HttpClient().GetStringAsync(lms.Url + "/api/auth/login?username=alice&password=alice123").Wait();
            Phone.Run(GetType(), nameof(LoggedOutOnNextCall), "您的账号已在其他设备登录");
        }

        public static void SignInOnly() => Phone.SignedIn();

        public static void LoggedOutOnNextCall(string message)
        {
            var phone = Phone.Launch();
            phone.On<HomePage>();
            phone.Tab("我的培训");
            // The first call after launch raises the message.
            phone.Alert(message);
            phone.Tab("培训记录");
            phone.On<MelmeLor.Training.App.Views.TrainingRecord.TrainingRecordPage>();
            // Gives the records page time to make its own call, which must not raise a second
            // alert.
            System.Threading.Thread.Sleep(500);
            // Single checks that the message was shown only once in all.
            Assert.Single(phone.Device.Screen.Alerts, a => a.Message.Contains(message));
            phone.Answer(message);
            phone.On<LoginPage>();
            Assert.Null(phone.Ui(() => Settings.LoginUser));
        }

        [Fact]
        public void A_server_that_answers_not_found_is_named_in_the_alert()
        {
            var lms = new Lms();
            // Sets LMS_API_URL to a path the server does not serve, so the sign-in call is
            // answered with 404.
            System.Environment.SetEnvironmentVariable("LMS_API_URL", lms.Url + "/missing");
            Phone.Run(GetType(), nameof(NotFound));
        }

        public static void NotFound()
        {
            var phone = Phone.Launch();
            phone.On<LoginPage>();
            phone.Type(phone.Named<Entry>("AccountEntry"), "alice");
            phone.Type(phone.Named<Entry>("PasswordEntry"), "alice123");
            phone.Tap(phone.Button("登录"));
            phone.Answer("404 Not Found");
            Assert.IsType<LoginPage>(phone.Page);
        }

        [Fact]
        public void Personal_center_shows_the_user_and_logs_out()
        {
            new Lms();
            Phone.Run(GetType(), nameof(PersonalCenter));
        }

        public static void PersonalCenter()
        {
            var phone = Phone.SignedIn();
            phone.Tab("个人中心");
            phone.On<PersonalCenterPage>();
            phone.WaitUntil(() => phone.Page.FindByName<Label>("UserNameLabel").Text == "Alice Wang");
            Assert.Equal("安全生产部", phone.Ui(() => phone.Page.FindByName<Label>("DepartmentNameLabel").Text));
            // The version label reads 1.0.0.
            Assert.Equal("1.0.0", phone.Ui(() => phone.Page.FindByName<Label>("VersionLabel").Text));
            phone.Tap(phone.Button("退出"));
            // Logging out asks for confirmation first.
            phone.Answer("你确定要退出吗？");
            phone.On<LoginPage>();
            Assert.Null(phone.Ui(() => Settings.LoginUser));
        }

        [Fact]
        public void A_destroyed_account_can_no_longer_sign_in()
        {
            var lms = new Lms();
            Phone.Run(GetType(), nameof(DestroyAccount));
            // The server must have marked bob as destroyed before the next run tries to sign in
            // again.
            Assert.True(lms.Store.Users.Single(u => u.Account == "bob").Destroyed);
            Phone.Run(GetType(), nameof(BobCannotSignIn));
        }

        public static void DestroyAccount()
        {
            var phone = Phone.SignedIn("bob", "bob123");
            phone.Tab("个人中心");
            phone.Tap(phone.Button("注销账号"));
            phone.Answer("你确定要注销账号吗？");
            phone.Answer("账号已注销");
            phone.On<LoginPage>();
        }

        public static void BobCannotSignIn()
        {
            var phone = Phone.Launch();
            phone.Type(phone.Named<Entry>("AccountEntry"), "bob");
            phone.Type(phone.Named<Entry>("PasswordEntry"), "bob123");
            phone.Tap(phone.Button("登录"));
            // A destroyed account gets the same message as a wrong password.
            phone.Answer("用户名或密码错误");
        }
    }
}
