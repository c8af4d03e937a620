/*
 * Popup that either closes itself or replaces the popup stack with a video page built from the
 * training record it was given.
 */
using MelmeLor.Training.App.Models;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.MyTraining.PlayerDescription
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoPopupPage
    {
        public TrainingRecordDataModel RecordDataModel { get; set; }

        public VideoPopupPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML is loaded before the record is
        /// stored; built without it, RecordDataModel stays null.
        /// </summary>
        public VideoPopupPage(TrainingRecordDataModel model) : this()
        {
            RecordDataModel = model;
        }

        async void OnCloseClicked(object sender, EventArgs e)
        { 
            await Navigation.PopPopupAsync();
        }

        async void OnOkClicked(object sender, EventArgs e)
        {
            // Clears every open popup, this one included, so the video page is not stacked above
            // it.
            await PopupNavigation.Instance.PopAllAsync();
            await PopupNavigation.Instance.PushAsync(new PlayerVideoPage(RecordDataModel));
        }
    }
}
