/*
 * Code-behind of the training record card, a Syncfusion card view whose layout comes entirely from
 * its XAML.
 */
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.TrainingRecord
{
    /// <summary>
    /// 培训记录卡片
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrainingRecordCardViewTemplate : Syncfusion.XForms.Cards.SfCardView
    {
        public TrainingRecordCardViewTemplate()
        {
            InitializeComponent();
        }
    }
}
