using System.Linq;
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
        public void Launch_without_a_stored_user_opens_the_login_page()
        {
            new Lms();
            Phone.Run(GetType(), nameof(OpensLogin));
        }

        public static void OpensLogin()
        {
            var phone = Phone.Launch();
            phone.On<LoginPage>();
        }

        [Fact]
        public void Seed_user_signs_in_and_home_lists_the_trainings()
        {
            new Lms();
            Phone.Run(GetType(), nameof(SignsIn));
        }

        public static void SignsIn()
        {
            var phone = Phone.Launch();
            phone.On<LoginPage>();
            var login = phone.Button("登录");
            Assert.False(phone.Enabled(login));
            phone.Type(phone.Named<Entry>("AccountEntry"), "alice");
            Assert.False(phone.Enabled(login));
            phone.Type(phone.Named<Entry>("PasswordEntry"), "alice123");
            Assert.True(phone.Enabled(login));
            phone.Tap(login);
            phone.On<HomePage>();
            Assert.False(phone.Device.Keyboard.Showing);
            var cards = phone.WaitFor(() => { var c = Phone.Tree(Shell.Current.CurrentPage).OfType<MyTrainingCardViewTemplate>().ToList(); return c.Count > 0 ? c : null; });
            Assert.Equal(13, cards.Count);
            Assert.Equal("alice", phone.Ui(() => Settings.LoginUser.Account));
        }
    }
}
