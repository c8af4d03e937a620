/*
 * Exercises the 培训记录 tab, which lists the finished trainings of the signed-in user. Each Fact
 * prepares a new Lms and runs one scenario through Phone.Run; for the PDF cases it parses the
 * returned bytes with PdfPig to check their text. Scenarios enter through OpenRecords, find row
 * buttons by the plan name bound to their row with RowButton, and narrow the list through Filter,
 * which drives the search popup and waits for an exact list of names. The Facts cover filtering,
 * paging with a failed page, certificates, exam papers, learning sessions and the courses of a
 * training.
 */
using System;
using System.IO;
using System.Linq;
using LmsServer;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.ViewModels.TrainingRecord;
using MelmeLor.Training.App.Views.MyTraining;
using MelmeLor.Training.App.Views.TrainingRecord;
using Syncfusion.ListView.XForms;
using Syncfusion.SfPdfViewer.XForms;
using Syncfusion.XForms.Buttons;
using UglyToad.PdfPig;
using Xamarin.Forms;
using Xunit;

namespace MelmeLor.Training.Tests
{
    public class RecordTests
    {
        /// <summary>
        /// Waits until the list holds exactly rows items; while ItemsSource is still null, the
        /// null-conditional count never matches.
        /// </summary>
        static SfListView OpenRecords(Phone phone, int rows)
        {
            phone.Tab("培训记录");
            phone.On<TrainingRecordPage>();
            var list = phone.Named<SfListView>("ListView");
            phone.WaitUntil(() => list.ItemsSource?.Cast<object>().Count() == rows);
            return list;
        }

        /// <summary>
        /// Buttons bound to anything other than a TrainingEndDataModel give null from the cast and
        /// are never matched.
        /// </summary>
        static SfButton RowButton(Phone phone, string text, string plan) =>
            phone.Find<SfButton>(b => b.Text == text && (b.BindingContext as TrainingEndDataModel)?.Name == plan);

        static string[] Names(Phone phone, SfListView list) => phone.Ui(() => list.ItemsSource.Cast<TrainingEndDataModel>().Select(r => r.Name).ToArray());

        /// <summary>
        /// Opens the popup from the button with that glyph, applies set on the UI thread, taps 筛选
        /// then 取消, and waits until the names equal names in the same order.
        /// </summary>
        static void Filter(Phone phone, SfListView list, Action<TrainingRecordSearchPopupPage> set, params string[] names)
        {
            phone.Tap(phone.Find<SfButton>(b => b.Text == "\uE670"));
            var popup = phone.On<TrainingRecordSearchPopupPage>();
            phone.Ui(() => set(popup));
            phone.Tap(phone.Button("筛选"));
            phone.Tap(phone.Button("取消"));
            phone.WaitUntil(() => Names(phone, list).SequenceEqual(names));
        }

        /// <summary>
        /// Selects the radio button whose Value is that string; Single throws if none or several
        /// match.
        /// </summary>
        static void Status(TrainingRecordSearchPopupPage popup, string value) =>
            Phone.Tree(popup).OfType<RadioButton>().Single(r => (string)r.Value == value).IsChecked = true;

        [Fact]
        public void Finished_trainings_list_and_each_filter_narrows_them()
        {
            new Lms();
            Phone.Run(GetType(), nameof(ListAndFilters));
        }

        public static void ListAndFilters()
        {
            var phone = Phone.SignedIn();
            var list = OpenRecords(phone, 3);
            Assert.Equal(new[] { "焊接作业安全培训", "叉车安全操作培训", "2020年度安全培训" }, Names(phone, list));
            // The statuses line up with the names above: 焊接 is not passed, 叉车 is passed and 2020
            // is not finished.
            Assert.Equal(new[] { "培训不通过", "培训通过", "培训未完成" }, phone.Ui(() => list.ItemsSource.Cast<TrainingEndDataModel>().Select(r => r.Status).ToArray()));
            // Status "3" leaves only the passed training, "4" only the failed one and "5" only the
            // unfinished one, matching the statuses above.
            Filter(phone, list, p => Status(p, "3"), "叉车安全操作培训");
            Filter(phone, list, p => Status(p, "4"), "焊接作业安全培训");
            Filter(phone, list, p => Status(p, "5"), "2020年度安全培训");
            // Status "0" together with the keyword 叉车 narrows the list to the one name containing
            // it.
            Filter(phone, list, p => { Status(p, "0"); Phone.Tree(p).OfType<MelmeLor.Training.App.Controls.NoBorderEntry>().First().Text = "叉车"; }, "叉车安全操作培训");
            // Clearing the keyword brings back all three rows in their first order.
            Filter(phone, list, p => { Phone.Tree(p).OfType<MelmeLor.Training.App.Controls.NoBorderEntry>().First().Text = ""; }, "焊接作业安全培训", "叉车安全操作培训", "2020年度安全培训");
        }

        [Fact]
        public void Finished_trainings_load_ten_at_a_time_and_a_failed_page_loads_again()
        {
            var lms = new Lms();
            // Moving every plan that ends today or later to yesterday makes all of user 1's
            // registrations count as finished, so their count is the full length the list must
            // reach.
            foreach (var plan in lms.Store.Plans.Where(p => p.End >= DateTime.Today)) plan.End = DateTime.Today.AddDays(-1);
            Phone.Run(GetType(), nameof(LoadMoreAfterFailure), lms.Store.Registrations.Count(r => r.UserId == 1));
        }

        public static void LoadMoreAfterFailure(int finished)
        {
            var phone = Phone.SignedIn();
            // The first page holds ten rows.
            var list = OpenRecords(phone, 10);
            // A load attempted offline fails, and the following LoadMore must fetch that page
            // again for the count to reach finished.
            phone.Offline(() => phone.LoadMore(list));
            phone.LoadMore(list);
            phone.WaitUntil(() => list.ItemsSource.Cast<object>().Count() == finished);
        }

        [Fact]
        public void A_passed_training_shows_its_certificate_and_others_cannot()
        {
            new Lms();
            var pdf = (byte[])Phone.Run(GetType(), nameof(Certificate));
            using var document = PdfDocument.Open(pdf);
            // The certificate PDF must carry the user's display name.
            Assert.Contains("Alice Wang", document.GetPage(1).Text);
        }

        public static byte[] Certificate()
        {
            var phone = Phone.SignedIn();
            OpenRecords(phone, 3);
            // The certificate buttons of the failed and the unfinished training are disabled; only
            // the passed one opens.
            Assert.False(phone.Enabled(RowButton(phone, "证书", "焊接作业安全培训")));
            Assert.False(phone.Enabled(RowButton(phone, "证书", "2020年度安全培训")));
            phone.Tap(RowButton(phone, "证书", "叉车安全操作培训"));
            phone.On<ViewCertificatePage>();
            var viewer = phone.Named<SfPdfViewer>("pdfViewerControl");
            phone.WaitUntil(() => viewer.PageCount == 1);
            // The viewer's InputFileStream is cast to MemoryStream and copied out so the Fact can
            // parse it.
            return phone.Ui(() => ((MemoryStream)viewer.InputFileStream).ToArray());
        }

        [Fact]
        public void A_details_exam_attempts_open_the_paper_of_one()
        {
            new Lms();
            var pdf = (byte[])Phone.Run(GetType(), nameof(ExamPaper));
            using var document = PdfDocument.Open(pdf);
            Assert.Contains("Alice Wang", document.GetPage(1).Text);
            // The exam paper must name the user and the score of 90 that the detail and attempt
            // rows also show.
            Assert.Contains("Score: 90", document.GetPage(1).Text);
        }

        public static byte[] ExamPaper()
        {
            var phone = Phone.SignedIn();
            OpenRecords(phone, 3);
            phone.Tap(RowButton(phone, "详情", "叉车安全操作培训"));
            phone.On<TrainingRecordDetailPage>();
            // Picks the 考试情况 button of the row whose material is 安全知识考试.
            var detail = phone.Find<SfButton>(b => b.Text == "考试情况" && (b.BindingContext as TrainingDetailDataModel)?.TrainingMaterial == "安全知识考试");
            Assert.Equal("90", phone.Ui(() => ((TrainingDetailDataModel)detail.BindingContext).HighestScore));
            // For this exam row the 学习情况 button is hidden.
            Assert.False(phone.Ui(() => phone.Find<SfButton>(b => b.Text == "学习情况", 0).IsVisible));
            phone.Tap(detail);
            phone.On<TrainingRecordTestCasePage>();
            var attempt = phone.Find<SfButton>(b => b.Text == "查看试卷");
            Assert.Equal("90", phone.Ui(() => ((TrainingRecordTestCaseDataModel)attempt.BindingContext).Score));
            phone.Tap(attempt);
            phone.On<TrainingRecordViewTestCasePage>();
            var viewer = phone.Named<SfPdfViewer>("pdfViewerControl");
            phone.WaitUntil(() => viewer.PageCount == 1);
            return phone.Ui(() => ((MemoryStream)viewer.InputFileStream).ToArray());
        }

        [Fact]
        public void Learning_sessions_of_a_course_are_listed()
        {
            var lms = new Lms();
            // Adds a session from 09:00:00 to 09:12:30 so the listing can be checked against a
            // known length of 12 minutes 30 seconds.
            CourseListTests.Course(lms, 1001, 1).Learnings.Add(new Learning { Id = 5, Begin = new DateTime(2026, 3, 1, 9, 0, 0), End = new DateTime(2026, 3, 1, 9, 12, 30) });
            Phone.Run(GetType(), nameof(LearningSessions));
        }

        public static void LearningSessions()
        {
            var phone = Phone.SignedIn();
            phone.Tab("我的培训");
            phone.On<MyTrainingPage>();
            var list = phone.Named<SfListView>("ListView");
            // 我的培训 shows ten rows first; LoadMore loads further rows, among them the row with
            // registration 1001's 查看 button.
            phone.WaitUntil(() => list.ItemsSource?.Cast<object>().Count() == 10);
            phone.LoadMore(list);
            phone.Tap(phone.Find<SfButton>(b => b.Text == "查看" && (b.BindingContext as MyTrainingDataModel)?.Id == 1001));
            phone.On<TrainingRecordDetailPage>();
            phone.Tap(phone.Find<SfButton>(b => b.Text == "学习情况" && (b.BindingContext as TrainingDetailDataModel)?.TrainingMaterial == "安全生产基础"));
            phone.On<TrainingRecordLearningPage>();
            var session = phone.WaitFor(() => phone.Named<SfListView>("ListView").ItemsSource?.Cast<LearningDetailDataModel>().FirstOrDefault());
            // Times come back as yyyy-MM-dd HH:mm:ss, and a difference of 12:30 reads 12分30秒.
            Assert.Equal(("2026-03-01 09:00:00", "2026-03-01 09:12:30", "12分30秒"), (session.Begin, session.End, session.BeginToEnd));
        }

        [Fact]
        public void The_training_button_shows_the_courses_of_a_finished_training()
        {
            new Lms();
            Phone.Run(GetType(), nameof(ViewCourses));
        }

        public static void ViewCourses()
        {
            var phone = Phone.SignedIn();
            OpenRecords(phone, 3);
            phone.Tap(RowButton(phone, "培训", "叉车安全操作培训"));
            phone.On<ViewExamSummaryPage>();
            var course = phone.Find<ViewExamSummaryCardViewTemplate>();
            // The 培训 button of the passed training shows its course 安全知识考试.
            Assert.Equal("安全知识考试", phone.Ui(() => ((TrainingRecordDataModel)course.BindingContext).TrainingMaterialsName));
        }
    }
}
