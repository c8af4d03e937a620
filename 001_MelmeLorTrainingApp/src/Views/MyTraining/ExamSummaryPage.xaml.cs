/*
 * Code-behind of the exam summary page: on every appearance it awaits the authorization check and,
 * only on success, asks ExamSummaryViewModel to load its data.
 */
using MelmeLor.Training.App.Common.AuthorizationVerify;
using MelmeLor.Training.App.ViewModels.MyTraining;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.MyTraining
{
    /// <summary>
    /// 培训课程列表
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExamSummaryPage : ContentPage
    {
        public ExamSummaryPage()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Verify runs first, so InitData never starts before the check has finished, and never
            // starts at all when the check fails.
            if (await PageAuthorization.Verify() && BindingContext is ExamSummaryViewModel viewModel)
            {
                await viewModel.InitData();
            }
        }
    }
}
