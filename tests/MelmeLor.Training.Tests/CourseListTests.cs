/*
 * Checks the course list a registration opens from the home page: which row buttons each course
 * enables, which popup each study button opens, how submitting follows the server's replies, and
 * the message for used-up exam attempts. Each [Fact] builds a server with Confirmed and edits its
 * Store, has Phone.Run play a static scenario in a fresh app process, then reads the Store again.
 */
using System;
using System.Linq;
using LmsServer;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.ViewModels.TrainingRecord;
using MelmeLor.Training.App.Views.MyTraining;
using MelmeLor.Training.App.Views.MyTraining.PlayerDescription;
using MelmeLor.Training.App.Views.TrainingRecord;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Xunit;

namespace MelmeLor.Training.Tests
{
    public class CourseListTests
    {
        /// <summary>The server with a registration's base information already confirmed.</summary>
        internal static Lms Confirmed(params long[] registrations)
        {
            var lms = new Lms();
            // Ids with no matching registration are ignored. A confirmed registration lets 去培训
            // lead straight to ExamSummaryPage, which OpenCourses waits for; unconfirmed ones
            // first show ConfirmTrainingPage.
            foreach (var r in lms.Store.Registrations.Where(r => registrations.Contains(r.Id))) r.IsConfirmBaseInfo = true;
            return lms;
        }

        /// <summary>
        /// Single throws when the registration, or its course with that material id, is missing or
        /// repeated, so a wrong id fails the test at once.
        /// </summary>
        internal static LmsServer.Record Course(Lms lms, long registration, long material) =>
            lms.Store.Registrations.Single(r => r.Id == registration).Records.Single(r => r.MaterialId == material);

        /// <summary>Signs in and opens the course list of a registration from the home page.</summary>
        public static Phone OpenCourses(long registration, int courses)
        {
            var phone = Phone.SignedIn();
            phone.Items<MyTrainingCardViewTemplate>();
            phone.Tap(phone.Find<SfButton>(b => b.Text == "去培训" && (b.BindingContext as MyTrainingDataModel)?.Id == registration));
            phone.On<ExamSummaryPage>();
            // The list counts as ready only when it holds exactly the expected number of courses;
            // a null ItemsSource counts as not ready.
            phone.WaitUntil(() => phone.Named<SfListView>("ListView").ItemsSource?.Cast<object>().Count() == courses);
            return phone;
        }

        /// <summary>
        /// Every row carries buttons with the same texts, so the row is told apart by the course
        /// name on the button's bound model.
        /// </summary>
        public static SfButton Button(Phone phone, string text, string course) =>
            phone.Find<SfButton>(b => b.Text == text && (b.BindingContext as TrainingRecordDataModel)?.TrainingMaterialsName == course);

        [Fact]
        public void The_buttons_of_each_course_follow_its_model()
        {
            var lms = Confirmed(1001);
            Course(lms, 1001, 4).Exams.Add(new Exam { Id = 77, Score = 40, Begin = DateTime.Now, End = DateTime.Now });
            Phone.Run(GetType(), nameof(ButtonsPerModel));
        }

        public static void ButtonsPerModel()
        {
            var phone = OpenCourses(1001, 4);
            // Reads one row's buttons in the fixed order 查看, 学习, 考试, 提交; the exam course, for
            // example, must give true, false, true, true.
            bool[] States(string course) => new[] { "查看", "学习", "考试", "提交" }.Select(t => phone.Enabled(Button(phone, t, course))).ToArray();
            Assert.Equal(new[] { false, true, true, true }, States("安全生产基础"));
            Assert.Equal(new[] { false, true, false, true }, States("消防知识视频"));
            Assert.Equal(new[] { false, true, false, true }, States("岗位操作课件"));
            Assert.Equal(new[] { true, false, true, true }, States("安全知识考试"));

            // Each 学习 opens the popup for that course's material type, which is closed with 取消
            // before the next tap.
            phone.Tap(Button(phone, "学习", "安全生产基础"));
            phone.On<PdfPopupPage>();
            phone.Tap(phone.Button("取消"));
            phone.Tap(Button(phone, "学习", "消防知识视频"));
            phone.On<VideoPopupPage>();
            phone.Tap(phone.Button("取消"));
            phone.Tap(Button(phone, "学习", "岗位操作课件"));
            phone.On<ZipPopupPage>();
            phone.Tap(phone.Button("取消"));
            phone.Tap(Button(phone, "查看", "安全知识考试"));
            var cases = phone.On<TrainingRecordTestCasePage>();
            Assert.True(phone.Ui(() => ((TrainingRecordTestCaseViewModel)cases.BindingContext).RecordId) > 0);
        }

        [Fact]
        public void Submit_follows_the_servers_check()
        {
            var lms = Confirmed(1001);
            Phone.Run(GetType(), nameof(SubmitBranches));
            Assert.True(Course(lms, 1001, 3).IsSubmit);
            Assert.False(Course(lms, 1001, 4).IsSubmit);
        }

        public static void SubmitBranches()
        {
            var phone = OpenCourses(1001, 4);
            phone.Tap(Button(phone, "提交", "安全知识考试"));
            phone.Answer("你确定要提交吗？");
            phone.Answer("请先完成考试后再提交。");
            Assert.True(phone.Enabled(Button(phone, "提交", "安全知识考试")));

            // Submitting anyway without network shows why; the next try submits.
            phone.Tap(Button(phone, "提交", "岗位操作课件"));
            phone.Answer("你确定要提交吗？");
            var anyway = phone.Alert("教材尚未完整学习，确定要提交吗？");
            // The alert is found while online, so only the accept runs offline; Offline then
            // clears the network-off alert, and the retry walks through both questions again.
            phone.Offline(() => phone.Device.Screen.Answer(anyway, true));
            phone.Tap(Button(phone, "提交", "岗位操作课件"));
            phone.Answer("你确定要提交吗？");
            phone.Answer("教材尚未完整学习，确定要提交吗？");
            phone.Answer("提交成功！");
            // Polls until the 岗位操作课件 row's submit command can no longer run, as proof that the
            // submit took effect in the app.
            phone.WaitUntil(() => Phone.Tree(phone.Page).OfType<SfButton>().Any(b => b.Text == "提交" && (b.BindingContext as TrainingRecordDataModel)?.TrainingMaterialsName == "岗位操作课件" && !b.Command.CanExecute(b)));
        }

        [Fact]
        public void Submitting_the_last_course_returns_to_my_trainings()
        {
            var lms = Confirmed(1003);
            Course(lms, 1003, 4).Exams.Add(new Exam { Id = 77, Score = 75, Begin = DateTime.Now, End = DateTime.Now });
            Phone.Run(GetType(), nameof(SubmitLast));
            Assert.Equal("培训通过", lms.Store.Status(lms.Store.Registrations.Single(r => r.Id == 1003)));
        }

        public static void SubmitLast()
        {
            var phone = OpenCourses(1003, 1);
            phone.Tap(Button(phone, "提交", "安全知识考试"));
            phone.Answer("你确定要提交吗？");
            phone.Answer("提交成功！");
            phone.On<MyTrainingPage>();
        }

        [Fact]
        public void An_exam_whose_attempts_are_used_up_shows_the_servers_message()
        {
            var lms = Confirmed(1003);
            // One allowed attempt is set before launch; the popup must show that count, and the
            // server must refuse the exam without saving one.
            Course(lms, 1003, 4).TestCount = 1;
            Phone.Run(GetType(), nameof(AttemptsUsedUp));
            Assert.Empty(Course(lms, 1003, 4).Exams);
        }

        public static void AttemptsUsedUp()
        {
            var phone = OpenCourses(1003, 1);
            phone.Tap(Button(phone, "考试", "安全知识考试"));
            var popup = phone.On<ExamPopupPage>();
            Assert.Contains("允许进行考试1次", phone.Ui(() => ((Xamarin.Forms.Label)popup.FindByName("FourText")).Text));
            phone.Tap(phone.Button("确定"));
            phone.Answer("考试次数已用完（共1次）");
        }
    }
}
