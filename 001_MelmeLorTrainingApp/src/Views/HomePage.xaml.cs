/*
 * Code-behind of the home page: it keeps iOS content inside the safe area and reloads
 * HomeViewModel's data each time the page appears.
 */
using MelmeLor.Training.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // If the binding context is of another type, loading is skipped.
            if (BindingContext is HomeViewModel vm)
            {
                await vm.InitData();
            }
        }
    }
}
