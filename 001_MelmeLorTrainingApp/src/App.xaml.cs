using MelmeLor.Training.App.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = new AppShell();
        }

        /// <summary>
        /// Opens the home page for a stored user, else the login page; the update check runs once
        /// per launch and then every five minutes.
        /// </summary>
        protected override async void OnStart()
        {
            await Shell.Current.GoToAsync(Settings.LoginUser == null ? "//LoginPage" : "//HomePage");

            if (!Consts.IsCheckUpdate)
            {
                Consts.IsCheckUpdate = true;
                VersionUpdate.CheckUpdate();
                VersionUpdate.StopwatchCheckUpdate();
            }
        }
    }
}
