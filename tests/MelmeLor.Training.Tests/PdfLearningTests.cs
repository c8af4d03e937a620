/*
 * Drives the PDF course of registration 1001 on a simulated phone and checks what the Lms store
 * records afterwards. Each Fact seeds the store, hands a static scenario to Phone.Run, and then
 * asserts on the counters of the course record. Every scenario reaches the reader through Open,
 * which taps 学习 on the course, accepts the popup and waits until the viewer holds all three pages.
 * One Fact covers a full reading with its quiz and camera snapshot, and the other covers a quiz
 * that runs out unanswered.
 */
using System.Linq;
using MelmeLor.Training.App.ViewModels.MyTraining;
using MelmeLor.Training.App.Views;
using MelmeLor.Training.App.Views.MyTraining;
using MelmeLor.Training.App.Views.MyTraining.PlayerDescription;
using Syncfusion.SfPdfViewer.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xunit;

namespace MelmeLor.Training.Tests
{
    public class PdfLearningTests
    {
        /// <summary>Opens the PDF course of registration 1001 and waits for its document.</summary>
        internal static (Phone, SfPdfViewer) Open(Phone phone)
        {
            phone.Tap(CourseListTests.Button(phone, "学习", "安全生产基础"));
            phone.On<PdfPopupPage>();
            phone.Tap(phone.Button("确定"));
            phone.On<PlayerPDFPage>();
            var viewer = phone.Named<SfPdfViewer>("pdfViewerControl");
            // A PageCount of 3 shows that the document has loaded; the summary text checked in
            // Reading also reports 3 pages.
            phone.WaitUntil(() => viewer.PageCount == 3);
            return (phone, viewer);
        }

        [Fact]
        public void A_first_reading_with_its_quiz_and_snapshot_reaches_the_end()
        {
            var lms = CourseListTests.Confirmed(1001);
            var record = CourseListTests.Course(lms, 1001, 1);
            // Stored page index 2 is the page Reading expects the viewer to reopen at.
            record.PdfPageIndex = 2;
            // Lowering the first point's StopTime brings the quiz up within the wait that Reading
            // gives ExercisesTimePage.
            lms.Store.Materials.Single(m => m.Id == 1).Points[0].StopTime = 3;
            Phone.Run(GetType(), nameof(Reading));
            // ViewCount is 2 because Reading opens the course twice, the second time after the
            // course is finished.
            Assert.Equal((2, 1, 1), (record.ViewCount, record.ViewCompletedCount, record.BeginToEndCount));
            Assert.NotNull(record.Learnings[0].End);
            // Pages that appeared over more than a minute refreshed the token once.
            Assert.Equal(2, lms.Store.Tokens.Count);
            // The snapshot must start with FF D8, the JPEG start-of-image marker.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, record.Learnings[0].Snapshots.Single().Take(2));
        }

        public static void Reading()
        {
            var (phone, viewer) = Open(CourseListTests.OpenCourses(1001, 4));
            var vm = (PlayerPDFViewModel)phone.Page.BindingContext;
            Assert.Equal(2, phone.Ui(() => viewer.PageNumber));
            Assert.Equal("当前文档共计 3 页，规定观看时间为 1 分钟。上次观看时长为 0时0分0秒 。", phone.Ui(() => phone.Page.FindByName<Label>("SummaryLabel").Text));
            Assert.True(phone.Ui(() => vm.ShowCountdown));

            var quiz = phone.On<ExercisesTimePage>(10);
            phone.Tap(phone.Button("确定"));
            // Tapping 确定 before choosing an option gives the unanswered-question alert, and the
            // quiz stays open.
            phone.Answer("问题未回答完毕！");
            phone.Ui(() => Phone.Tree(quiz).OfType<SfRadioButton>().First(r => r.Text == "A、保护头部").IsChecked = true);
            // Choosing an option reveals the correct-answer label.
            Assert.True(phone.Ui(() => Phone.Tree(quiz).OfType<Label>().Single(l => l.Text == "正确答案：A").IsVisible));
            // Answered in the quiz's last second: it closes and does not also time out.
            phone.WaitUntil(() => ((ExercisesTimeViewModel)quiz.BindingContext).CountDown == 1);
            phone.Tap(phone.Button("确定"));

            phone.On<CameraPage>(10);
            phone.Tap(phone.Button("确定"));
            phone.On<PermissionSpecification>();
            phone.Tap(phone.Button("确认"));
            phone.On<PlayerPDFPage>();

            // Waits up to 90 for the completion alert, which is longer than the one-minute
            // required time given in the summary.
            phone.Answer("恭喜您，已完成本教材的学习！", seconds: 90);
            Assert.DoesNotContain(phone.Device.Screen.Alerts, a => a.Message.Contains("未能在规定时间内"));
            phone.Tap(phone.Named<SfButton>("backButton"));
            phone.On<ExamSummaryPage>();

            Open(phone);
            // Reopening a finished course shows no countdown.
            Assert.False(phone.Ui(() => ((PlayerPDFViewModel)phone.Page.BindingContext).ShowCountdown));
        }

        [Fact]
        public void A_quiz_left_unanswered_ends_the_reading()
        {
            var lms = CourseListTests.Confirmed(1001);
            lms.Store.Materials.Single(m => m.Id == 1).Points[0].StopTime = 2;
            Phone.Run(GetType(), nameof(QuizRunsOut));
            // A timed-out quiz makes the reading invalid, so nothing counts as completed.
            Assert.Equal(0, CourseListTests.Course(lms, 1001, 1).ViewCompletedCount);
        }

        public static void QuizRunsOut()
        {
            var (phone, _) = Open(CourseListTests.OpenCourses(1001, 4));
            phone.On<ExercisesTimePage>(10);
            phone.Answer("未能在规定时间内回答问题，本次学习无效。");
            phone.On<ExamSummaryPage>();
        }
    }
}
