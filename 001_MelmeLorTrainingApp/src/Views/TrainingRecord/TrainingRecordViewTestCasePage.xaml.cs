/*
 * Shows a training-record test case in a Syncfusion PDF viewer, with its view model supplying data
 * through the binding context. Each time the page appears it checks page authorization and, only
 * on success, asks the view model to load its data. When the viewer reports the document loaded,
 * the view model's loading flag is cleared. On Android, leaving the page unloads the viewer and
 * forces garbage collection.
 */
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Common.AuthorizationVerify;
using MelmeLor.Training.App.ViewModels.TrainingRecord;
using Syncfusion.SfPdfViewer.XForms;
using System;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.TrainingRecord
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrainingRecordViewTestCasePage : ContentPage
    {
        public TrainingRecordViewTestCasePage()
        {
            InitializeComponent();
            // Keeps content clear of iOS notch and home-indicator areas.
            this.On<iOS>().SetUseSafeArea(true);

            pdfViewerControl.DocumentLoaded += PdfViewerControl_DocumentLoaded;
        }

        private void PdfViewerControl_DocumentLoaded(object sender, EventArgs args)
        {
            // The type check skips the update when the binding context is null or another type.
            if (this.BindingContext is TrainingRecordViewTestCaseViewModel viewModel)
            {
                viewModel.IsLoading = false;
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Data loads only when verification returns true; otherwise the page stays empty.
            if (await PageAuthorization.Verify())
            {
                if (BindingContext is TrainingRecordViewTestCaseViewModel viewModel)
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
                // Unload releases the viewer's document, and the forced collection plus finalizer
                // wait then reclaim its memory immediately.
                pdfViewerControl.Unload();
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }
    }
}
