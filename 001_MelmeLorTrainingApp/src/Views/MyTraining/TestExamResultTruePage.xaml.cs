/*
 * Shows a submitted exam's message and sends both the button tap and the hardware back press to
 * the binding context's BackCommand, so BindingContext must be an ExamResultViewModel.
 */
using System;
using System.CodeDom.Compiler;
using MelmeLor.Training.App.ViewModels.MyTraining;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using MelmeLor.Training.App.Models;

namespace MelmeLor.Training.App.Views.MyTraining
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TestExamResultTruePage : ContentPage
	{

		public TestExamResultTruePage()
		{
			InitializeComponent();

			On<iOS>().SetUseSafeArea(true);
		}

        /// <summary>
        /// Chaining to this() runs InitializeComponent first, so ExamResult exists before its text
        /// is set.
        /// </summary>
        public TestExamResultTruePage(SubmitExamDataModel model) : this()
        {
			ExamResult.Text = model.Message;
        }

        void SfButton_OnClicked(System.Object sender, System.EventArgs e)
        {
			((ExamResultViewModel)BindingContext).BackCommand.Execute(null);
		}

		protected override bool OnBackButtonPressed()
        {
			// The hardware back button leaves the way the back arrow does.
			((ExamResultViewModel)BindingContext).BackCommand.Execute(null);
			// Returning true cancels the default pop, leaving navigation to BackCommand alone.
			return true;
        }
	}
}
