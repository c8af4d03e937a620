/*
 * Code-behind of the notice details page: it keeps iOS content in the safe area and loads
 * NoticeDetailsViewModel's data on each appearance, with no authorization check first.
 */
using MelmeLor.Training.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoticeDetailsPage : ContentPage
    {
        public NoticeDetailsPage()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is NoticeDetailsViewModel vm)
            {
                await vm.InitData();
            }
        }
    }
}
