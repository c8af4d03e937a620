/*
 * Code-behind of the training detail page: each time it appears, it awaits the authorization check
 * and only on success loads TrainingRecordDetailViewModel's data.
 */
using MelmeLor.Training.App.Common.AuthorizationVerify;
using MelmeLor.Training.App.ViewModels.TrainingRecord;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.TrainingRecord
{
    /// <summary>
    /// 培训详情
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrainingRecordDetailPage : ContentPage
    {
        public TrainingRecordDetailPage()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Because of the short-circuit, a failed check or a binding context of another type
            // leaves the page's data unloaded.
            if (await PageAuthorization.Verify() && BindingContext is TrainingRecordDetailViewModel vm)
            {
                await vm.InitData();
            }
        }
    }
}
