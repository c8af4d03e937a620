/*
 * Displays a training certificate in a PDF viewer whose data comes from the bound view model. On
 * appearing, the page checks authorization before asking the view model to load data, and the
 * viewer's document-loaded event clears the view model's loading flag. On Android, leaving the
 * page unloads the viewer and forces a garbage collection.
 */
using MelmeLor.Training.App.ViewModels.TrainingRecord;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.TrainingRecord
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewCertificatePage : ContentPage
    {
        public ViewCertificatePage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            pdfViewerControl.DocumentLoaded += PdfViewerControl_DocumentLoaded;
        }
        private void PdfViewerControl_DocumentLoaded(object sender, System.EventArgs args)
        {
            var viewModel = BindingContext as ViewCertificateViewModel;
            // If the binding context is missing or another type, the loading flag is left
            // unchanged.
            if (viewModel != null)
            {
                viewModel.IsLoading = false;
            }
        }


        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Data loads only when verification returns true; otherwise the viewer stays empty.
            if (await Common.AuthorizationVerify.PageAuthorization.Verify())
            {
                var viewModel = BindingContext as ViewCertificateViewModel;
                if (viewModel != null)
                {
                    await viewModel.InitData();
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (Device.RuntimePlatform == Device.Android)
            {
                pdfViewerControl.Unload();
                System.GC.Collect();
                // Blocks until finalizers queued by the preceding collection have run.
                System.GC.WaitForPendingFinalizers();
            }
        }

    }
}
