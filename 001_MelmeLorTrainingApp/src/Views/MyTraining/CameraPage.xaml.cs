/*
 * Shows a popup whose bindings come from a camera view model built on the given exercise timing
 * model, and starts that model's countdown during construction.
 */
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.ViewModels.MyTraining;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.MyTraining
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraPage : PopupPage
    {
        public CameraPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Calls the parameterless constructor first, so the XAML is loaded before the binding
        /// context is set.
        /// </summary>
        public CameraPage(ExercisesTimeDataModel model) : this()
        {
            CameraViewModel viewModel = new CameraViewModel(model);
            BindingContext = viewModel;
            viewModel.StartCountDown();
        }
    }
}
