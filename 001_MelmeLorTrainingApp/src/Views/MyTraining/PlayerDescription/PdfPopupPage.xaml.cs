/*
 * A confirmation popup for a training record: Close only dismisses it, while OK dismisses it and
 * then opens the PlayerPDFPage route, passing the record's ids and file path as query parameters
 * read by PlayerPDFViewModel. RecordDataModel must be set, through the second constructor or the
 * property, before OK is tapped.
 */
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.ViewModels.MyTraining;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.MyTraining.PlayerDescription
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PdfPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public TrainingRecordDataModel RecordDataModel { get; set; }

        public PdfPopupPage()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<iOS>(), true);
        }

        public PdfPopupPage(TrainingRecordDataModel model) : this()
        {
            RecordDataModel = model;
        }

        private async void OnCloseClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }

        private async void OnOkClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
            // Only the file path is escaped, so an & or / inside it cannot split the query; for
            // example "a b/c" becomes "a%20b%2Fc".
            await Shell.Current.GoToAsync($"{nameof(PlayerPDFPage)}?{nameof(PlayerPDFViewModel.Id)}={this.RecordDataModel.Id}&{nameof(PlayerPDFViewModel.PlanId)}={this.RecordDataModel.TrainingPlanId}&{nameof(PlayerPDFViewModel.UserId)}={this.RecordDataModel.UserId}&{nameof(PlayerPDFViewModel.File)}={Uri.EscapeDataString(this.RecordDataModel.FilePath)}");
        }
    }
}
