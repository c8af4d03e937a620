/*
 * Popup page that displays its XAML content against a training record view model and closes itself
 * when its button is clicked.
 */
using System;

using Syncfusion.XForms.Border;

using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

using MelmeLor.Training.App.Controls;
using MelmeLor.Training.App.ViewModels.TrainingRecord;

namespace MelmeLor.Training.App.Views.TrainingRecord
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrainingRecordSearchPopupPage
    {
        public TrainingRecordSearchPopupPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML is built before the model becomes
        /// the binding context.
        /// </summary>
        public TrainingRecordSearchPopupPage(TrainingRecordViewModel model)
            : this()
        {
            BindingContext = model;
        }

        private async void SfButton_Clicked(object sender, EventArgs e)
        {
            // Removes the topmost popup from the shared popup stack with animation.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }
    }
}
