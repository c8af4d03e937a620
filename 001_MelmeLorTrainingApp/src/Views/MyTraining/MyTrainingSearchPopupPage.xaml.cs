/*
 * Popup page whose controls bind to a shared training view model when one is passed in; clicking
 * its button closes the popup through the global popup navigation stack.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MelmeLor.Training.App.ViewModels.MyTraining;
using Rg.Plugins.Popup.Services;
using MelmeLor.Training.App.Controls;
using Syncfusion.XForms.Buttons;

namespace MelmeLor.Training.App.Views.MyTraining
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTrainingSearchPopupPage : PopupPage
    {
        /// <summary>
        /// Leaves BindingContext unset, so bindings stay empty until one is assigned.
        /// </summary>
        public MyTrainingSearchPopupPage()
        {
            InitializeComponent();
        }

        public MyTrainingSearchPopupPage(MyTrainingViewModel model)
        {
            InitializeComponent();

            BindingContext = model;
        }

        private async void SfButton_Clicked(object sender, System.EventArgs e)
        {
            // Pops the topmost popup, which is this page only if nothing was pushed after it.
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
