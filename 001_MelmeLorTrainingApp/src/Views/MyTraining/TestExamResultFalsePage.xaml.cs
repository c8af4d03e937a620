/*
 * Shows an exam result page whose label carries the submitted model's message, with navigation-bar
 * back hidden. Both the on-screen button and the hardware back key run the bound
 * ExamResultViewModel's BackCommand.
 */
using System;
using MelmeLor.Training.App.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.MyTraining
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestExamResultFalsePage : ContentPage
    {
        public TestExamResultFalsePage()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            // With the bar arrow hidden, leaving goes through BackCommand.
            NavigationPage.SetHasBackButton(this, false);
        }


        /// <summary>
        /// Chaining to this() runs InitializeComponent first, so ExamResult exists before its text
        /// is set.
        /// </summary>
        public TestExamResultFalsePage(SubmitExamDataModel model) : this()
        {
            ExamResult.Text = model.Message;
        }

        void SfButton_OnClicked(object sender, EventArgs e)
        {
            ((ViewModels.MyTraining.ExamResultViewModel)BindingContext).BackCommand.Execute(null);
        }

        /// <summary>
        /// The hardware back button leaves the way the back arrow does.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((ViewModels.MyTraining.ExamResultViewModel)BindingContext).BackCommand.Execute(null);
            // Returning true marks the press handled, so the default page pop doesn't also run.
            return true;
        }
    }
}
