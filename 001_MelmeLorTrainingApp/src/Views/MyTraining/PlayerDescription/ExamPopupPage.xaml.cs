/*
 * A pre-exam confirmation popup that states the allowed attempt count from the training record.
 * Confirming closes the popup and then asks the view model to generate exam data for that record;
 * closing only dismisses it. RecordDataModel and ViewModel must be set before confirming, as the
 * two-argument constructor does.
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
    // 参加考核对话框
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExamPopupPage
    {
        public TrainingRecordDataModel RecordDataModel { get; set; }

        public ExamSummaryViewModel ViewModel { get; set; }

        public ExamPopupPage()
        {
            InitializeComponent();
            // Keeps the popup's content inside the iOS safe area.
            On<iOS>().SetUseSafeArea(true);
        }

        public ExamPopupPage(TrainingRecordDataModel model, ExamSummaryViewModel viewModel)
            : this()
        {
            RecordDataModel = model;
            ViewModel = viewModel;

            // A count of 3 shows "3 attempts". Zero or negative shows the unlimited-attempts text.
            if (model.QuizCount > 0)
            {
                FourText.Text = string.Format($"4、本试题允许进行考试{model.QuizCount}次，最终取最高成绩作为通过与否判断。");
            }
            else
            {
                FourText.Text = "4、本试题允许进行考试次数不限，最终取最高成绩作为通过与否判断。";
            }
        }
        async void OnCloseClicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PopPopupAsync(true);
        }

        async void OnOkClicked(System.Object sender, System.EventArgs e)
        {
            // The popup is dismissed first, so exam data generation runs after it has closed.
            await Navigation.PopPopupAsync(true);

            await ViewModel.GeneratorExamData(RecordDataModel);
        }


    }
}
