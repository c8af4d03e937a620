/*
 * Code-behind of the base-information confirmation page: each time it appears, it awaits the
 * authorization check and only then loads the view model's data.
 */
using MelmeLor.Training.App.Common.AuthorizationVerify;
using MelmeLor.Training.App.ViewModels.MyTraining;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.MyTraining
{
    /// <summary>
    /// 基本信息确认
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmTrainingPage : ContentPage
    {
        public ConfirmTrainingPage()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The && short-circuits, so a failed PageAuthorization.Verify skips InitData. A
            // binding context of another type also skips it, although Verify has still run.
            if (await PageAuthorization.Verify() && BindingContext is ConfirmTrainingViewModel viewModel)
            {
                await viewModel.InitData();
            }
        }
    }
}
