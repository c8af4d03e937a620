/*
 * Popup page that, when given update data, binds a DownloadViewModel built from it and starts that
 * model's download each time the page appears.
 */
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.ViewModels;
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DownloadPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public DownloadPage()
        {
            InitializeComponent();

            // Keeps the page's content inside the iOS safe area.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML is loaded before the binding context
        /// is set.
        /// </summary>
        public DownloadPage(AppAutoUpdateDataModel data) : this()
        {
            this.BindingContext = new DownloadViewModel(data);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Pages made with the parameterless constructor have no DownloadViewModel, so no
            // download starts.
            if (BindingContext is DownloadViewModel vm)
                vm.BeginDownload();
        }
    }
}
