using MelmeLor.Training.App;
using MelmeLor.Training.App.Common;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.Views.MyTraining;
using Rg.Plugins.Popup.Services;
using ZXing;
using ZXing.QrCode.Internal;

using Xamarin.Forms;
using Xamarin.Essentials;
using ZXing.Net.Mobile.Forms;

namespace MelmeLor.Training.App.ViewModels.MyTraining
{
    /// <summary>
    /// BackCommand leaves the result page (its 确定 button, back arrow and back key): the submitted
    /// exam page is dropped from the stack first, so going back lands on the page before the exam.
    /// </summary>
    public class ExamResultViewModel : BaseViewModel
    {
        public Command BackCommand { get; set; }

        public ExamResultViewModel()
        {
            BackCommand = new Command(OnBackCommandClicked);
        }

        void OnBackCommandClicked(object obj)
        {
            Utils.RemovePage(typeof(TestExamPage));
            Shell.Current.Navigation.PopAsync(false);
        }
    }
}
