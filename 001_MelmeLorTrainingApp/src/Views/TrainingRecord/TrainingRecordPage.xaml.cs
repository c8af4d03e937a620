/*
 * Shows the training record page bound to a TrainingRecordViewModel. Each time it appears, it
 * checks PageAuthorization and only then loads data. When it disappears, it hides the filter and
 * calls Reset on the view model.
 */
using MelmeLor.Training.App.Common.AuthorizationVerify;
using MelmeLor.Training.App.ViewModels.TrainingRecord;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace MelmeLor.Training.App.Views.TrainingRecord
{
    //培训记录
    public partial class TrainingRecordPage : ContentPage
    {
        public TrainingRecordPage()
        {
            InitializeComponent();

            // Keeps page content inside the iOS safe area, so it stays clear of the notch and home
            // indicator.
            On<iOS>().SetUseSafeArea(true);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Data loads only when PageAuthorization.Verify() yields true.
            if (await PageAuthorization.Verify())
            {
                //加载数据
                if (BindingContext is TrainingRecordViewModel viewModel)
                    await viewModel.InitData();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // When BindingContext is another type or null, leaving the page changes nothing.
            if (BindingContext is TrainingRecordViewModel viewModel)
            {
                viewModel.FilterVisible = false;
                viewModel.Reset();
            }
        }
    }
}
