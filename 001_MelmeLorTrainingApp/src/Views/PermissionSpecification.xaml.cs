/*
 * A popup page that stores two callbacks; each button handler awaits removal of the topmost popup,
 * then runs its callback, either the main one or the optional cancel one.
 */
using Rg.Plugins.Popup.Pages;
using System;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PermissionSpecification : PopupPage
    {
        Action _action;
        Action _cancelAction;
        /// <summary>
        /// When cancelAction is omitted, the cancel handler only closes the popup.
        /// </summary>
        public PermissionSpecification(Action action, Action cancelAction = null)
        {
            InitializeComponent();
            _action = action;
            _cancelAction = cancelAction;
        }
        private async void SfButton_Clicked(object sender, EventArgs e)
        {
            // The callback runs only after the pop finishes.
            await PopupNavigation.Instance.PopAsync();
            _cancelAction?.Invoke();
        }

        private async void SfButton_OnClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
            _action?.Invoke();
        }
    }
}
