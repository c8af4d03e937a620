/*
 * Shows an exam whose question HTML sits in a web view that resizes to fit its content, with an
 * answer panel shown only once that content has loaded. On load, a JavaScript callback reports the
 * body height and the loaded source is recorded; navigating to another source hides the answers
 * until the next load. Lifecycle overrides keep the screen awake, load view-model data after
 * authorization, and route the back button to the view model.
 */
using MelmeLor.Training.App.Common.AuthorizationVerify;
using MelmeLor.Training.App.ViewModels.MyTraining;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.MyTraining
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class TestExamPage : ContentPage
    {
        /// <summary>
        /// Source of the last loaded content; starts empty, so the first navigation hides the
        /// answer panel.
        /// </summary>
        private string url = string.Empty;

        public TestExamPage()
        {
            InitializeComponent();

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

            // Removing before adding keeps each handler attached at most once.
            htmlContent.OnContentLoaded -= (HtmlContent_OnContentLoaded);
            htmlContent.OnContentLoaded += (HtmlContent_OnContentLoaded);

            htmlContent.OnNavigationStarted -= (HtmlContent_OnNavigationStarted);
            htmlContent.OnNavigationStarted += (HtmlContent_OnNavigationStarted);

            htmlContent.BaseUrl = "https://h5.example";

            // The answer sheet shows each group with one button per question.
            AnswerSheet.ItemTemplate = AnswerSheetTemplate;
        }

        private void HtmlContent_OnNavigationStarted(object sender, Xam.Plugin.WebView.Abstractions.Delegates.DecisionHandlerDelegate e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Reloading the same source leaves the answers visible.
                if (url != htmlContent.Source)
                {
                    AnswerLayout.IsVisible = false;
                }
            });
        }

        private async void HtmlContent_OnContentLoaded(object sender, System.EventArgs e)
        {
            // Resetting to -1 lets the view measure without the previous content's height.
            htmlContent.HeightRequest = -1;
            htmlContent.Measure(0, 0);
            htmlContent.AddLocalCallback("GetContentHeight", (s) =>
            {
                if (string.IsNullOrEmpty(s))
                {
                    return;
                }
                double height = System.Convert.ToDouble(s);
                // Empty or non-positive heights are ignored; a reported 800 gives a request of
                // 840.
                if (height > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        htmlContent.HeightRequest = (height + 40);
                    });
                }
            });
            string strScript = $"GetContentHeight(document.body.scrollHeight)";
            await htmlContent.InjectJavascriptAsync(strScript);
            // Runs only after the script injection completes.
            AnswerLayout.IsVisible = true;
            url = htmlContent.Source;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            DeviceDisplay.KeepScreenOn = true;
            // Data loads only when authorization succeeds and the context is a TestExamViewModel.
            if (await PageAuthorization.Verify())
            {
                if (BindingContext is TestExamViewModel viewModel)
                {
                    await viewModel.InitData();
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DeviceDisplay.KeepScreenOn = false;
            if (BindingContext is TestExamViewModel viewModel)
            {
                viewModel.TimeRuning = false;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (BindingContext is TestExamViewModel viewModel)
            {
                viewModel.BackButtonCommand.Execute(null);
            }
            // Returning true stops the default back navigation.
            return true;
        }
    }
}
