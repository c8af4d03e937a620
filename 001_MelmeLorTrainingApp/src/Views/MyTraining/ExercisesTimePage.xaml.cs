/*
 * Popup page that hands an exercise-time data model to its view model and starts a countdown to
 * the model's stop time.
 */
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.ViewModels.MyTraining;
using Rg.Plugins.Popup.Pages;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.MyTraining
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExercisesTimePage : PopupPage
    {
        /// <summary>
        /// Leaves the view model without a data model and starts no countdown.
        /// </summary>
        public ExercisesTimePage()
        {
            InitializeComponent();
        }
        public ExercisesTimePage(ExercisesTimeDataModel model)
        {
            InitializeComponent();
            
            // BindingContext comes from the XAML loaded by InitializeComponent; if it is not an
            // ExercisesTimeViewModel, the model is ignored and no countdown starts.
            var viewModel = BindingContext as ExercisesTimeViewModel;
            if (viewModel != null)
            {
                viewModel.DataModel = model;
                viewModel.StartCountDown(model.StopTime);
            }
        }
    }
}
