/*
 * Popup page that asks the user to confirm before opening a training record's zip player. It holds
 * the TrainingRecordDataModel it was built with: the close button only dismisses the popup, and OK
 * dismisses it and then routes through Shell to PlayerZipPage, passing the record's fields as
 * query parameters.
 */
using System;
using MelmeLor.Training.App.Models;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using P = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.MyTraining.PlayerDescription
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZipPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public TrainingRecordDataModel RecordDataModel { get; set; }
        public ZipPopupPage()
        {
            InitializeComponent();

            // ios 沉浸适配
            P.SetUseSafeArea(On<iOS>(), true);
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the XAML is loaded and the iOS safe area is
        /// set before the record is stored.
        /// </summary>
        public ZipPopupPage(TrainingRecordDataModel model) : this()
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

            // RecordDataModel must be set. The query carries Id, PlanId taken from TrainingPlanId,
            // UserId and File; File is escaped, so a value such as "a/b c.zip" is sent as
            // "a%2Fb%20c.zip" and cannot break the query.
            await Shell.Current.GoToAsync(
            $"{nameof(PlayerZipPage)}?{nameof(this.RecordDataModel.Id)}={this.RecordDataModel.Id}&PlanId={this.RecordDataModel.TrainingPlanId}&{nameof(this.RecordDataModel.UserId)}={this.RecordDataModel.UserId}&{nameof(this.RecordDataModel.File)}={Uri.EscapeDataString(this.RecordDataModel.File)}");
        }
    }
}
