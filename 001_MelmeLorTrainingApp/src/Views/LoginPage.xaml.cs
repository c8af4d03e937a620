/*
 * Code-behind of the login page: it only loads its XAML and keeps content inside the iOS safe
 * area.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }
    }
}
