/*
 * Drives the exam of the one course of registration 1003 through the app: answering and paging, a
 * pass and a fail, auto-submit when time runs out, a paper that never loads, and leaving with a
 * confirmation. StartExam opens the exam popup from the course list and waits for the paper;
 * Choose waits for each question before ticking an option. Each [Fact] prepares and checks the
 * server's data, and when a scenario must act on the server mid-run it receives Action callbacks
 * that close over the [Fact]'s Lms.
 */
using System;
using System.Linq;
using System.Threading;
using MelmeLor.Training.App.Controls;
using MelmeLor.Training.App.ViewModels.MyTraining;
using MelmeLor.Training.App.Views.MyTraining;
using MelmeLor.Training.App.Views.MyTraining.PlayerDescription;
using Syncfusion.XForms.Buttons;
using Xam.Plugin.WebView.Abstractions;
using Xamarin.Forms;
using Xunit;

namespace MelmeLor.Training.Tests
{
    public class ExamTests
    {
        /// <summary>Opens the exam of the exam-only course of registration 1003.</summary>
        static (Phone, TestExamViewModel) StartExam()
        {
            var phone = CourseListTests.OpenCourses(1003, 1);
            phone.Tap(CourseListTests.Button(phone, "考试", "安全知识考试"));
            phone.On<ExamPopupPage>();
            phone.Tap(phone.Button("确定"));
            var page = phone.On<TestExamPage>();
            var vm = (TestExamViewModel)page.BindingContext;
            // Returns only after the paper's data has arrived, so callers start on a loaded first
            // question.
            phone.WaitUntil(() => vm.ExamData != null);
            return (phone, vm);
        }

        /// <summary>Waits for the question page to load and ticks the option with that text.</summary>
        static void Choose(Phone phone, string body, string option)
        {
            var web = phone.Named<FormsWebView>("htmlContent");
            // Both the question text in the web view and a visible answer area are required, so
            // the options of the previous question are not ticked after paging.
            phone.WaitUntil(() => web.Content?.Contains(body) == true && phone.Page.FindByName<StackLayout>("AnswerLayout").IsVisible);
            // Radio buttons nested in an SfRadioGroup and check boxes placed directly in the
            // layout are both matched as SfCheckBox, so single-choice and multiple-choice options
            // are ticked alike; First throws if no option has that text.
            phone.Ui(() => phone.Page.FindByName<StackLayout>("AnswerLayout").Children.OfType<SfRadioGroup>().SelectMany(g => g.Children).Concat(phone.Page.FindByName<StackLayout>("AnswerLayout").Children)
                .OfType<SfCheckBox>().First(c => c.Text == option).IsChecked = true);
        }

        static void Next(Phone phone) => phone.Tap(phone.Button("下一题"));

        [Fact]
        public void A_passed_exam_is_scored_by_the_server_from_the_answers_given()
        {
            var lms = CourseListTests.Confirmed(1003);
            // The callback blocks the scenario until the server has saved the multiple-choice
            // answer as C alone, so the second tick reaches the server as a separate change and
            // the stored answer ends as A,C.
            Phone.Run(GetType(), nameof(PassExam), (Action)(() => lms.Until(_ =>
            {
                // 防护手套 is option C of the multiple-choice question.
                var saved = CourseListTests.Course(lms, 1003, 4).Exams.Single();
                return saved.Answers.Any(a => saved.Paper[a.Key].Type == 2 && a.Value == "C");
            })));
            var exam = CourseListTests.Course(lms, 1003, 4).Exams.Single();
            Assert.Equal(100, exam.Score);
            Assert.Equal("A,C", exam.Answers.Single(a => exam.Paper[a.Key].Type == 2).Value);
        }

        /// <summary>Between the two ticks of the multiple-choice question it waits, as a person does, until the server holds the first.</summary>
        public static void PassExam(Action firstTickSaved)
        {
            var (phone, vm) = StartExam();
            Assert.Equal("一、单选题", phone.Ui(() => vm.Title));
            Assert.Equal("00", phone.Ui(() => vm.Hours));
            phone.WaitUntil(() => vm.Minutes == "09");
            var prev = phone.Button("上一题");
            // 上一题 is unavailable on the first question and available after moving on; 提交试卷 becomes
            // available only on the last question, where 下一题 is unavailable.
            Assert.False(phone.Enabled(prev));
            Choose(phone, "发生火灾时首先应该怎么做？", "立即报警");
            Next(phone);
            Assert.True(phone.Enabled(prev));
            Choose(phone, "灭火器压力表指针", "绿色区域");
            Next(phone);
            Assert.Equal("二、多选题", phone.Ui(() => vm.Title));
            Choose(phone, "个人防护用品", "防护手套");
            firstTickSaved();
            Choose(phone, "个人防护用品", "安全帽");
            var submit = phone.Button("提交试卷");
            Assert.False(phone.Enabled(submit));
            Next(phone);
            Choose(phone, "必须佩戴安全帽", "正确");
            Assert.False(phone.Enabled(phone.Button("下一题")));
            Assert.True(phone.Enabled(submit));

            // Three steps back from the fourth question return to the first, whose radio button
            // must still be checked, so answers survive paging.
            phone.Ui(() => vm.PrevCommand.Execute(null));
            phone.Ui(() => vm.PrevCommand.Execute(null));
            phone.Ui(() => vm.PrevCommand.Execute(null));
            var web = phone.Named<FormsWebView>("htmlContent");
            phone.WaitUntil(() => web.Content?.Contains("发生火灾") == true);
            Assert.True(phone.Ui(() => phone.Page.FindByName<StackLayout>("AnswerLayout").Children.OfType<SfRadioGroup>().Single().Children.OfType<SfRadioButton>().Single(r => r.Text == "立即报警").IsChecked == true));

            phone.Tap(submit);
            phone.Answer("你确定要提交吗？");
            var result = phone.On<TestExamResultTruePage>();
            Assert.Equal("本次得分：100分", phone.Ui(() => result.FindByName<Label>("ExamResult").Text));
            phone.Tap(phone.Button("确定"));
            phone.On<ExamSummaryPage>();
            // The finished exam page must not remain in the navigation stack under the summary
            // page.
            Assert.DoesNotContain(phone.Ui(() => Shell.Current.Navigation.NavigationStack.ToList()), p => p is TestExamPage);
        }

        [Fact]
        public void A_failed_exam_opens_the_failed_result_and_the_answer_sheet_jumps()
        {
            var lms = CourseListTests.Confirmed(1003);
            Phone.Run(GetType(), nameof(FailExam));
            Assert.Equal(25, CourseListTests.Course(lms, 1003, 4).Exams.Single().Score);
        }

        public static void FailExam()
        {
            var (phone, vm) = StartExam();
            Choose(phone, "发生火灾时首先应该怎么做？", "原地观望");
            // Answer-sheet buttons jump straight to a question by group and item index; group 2
            // item 0 is the first question of the section titled 三、判断题.
            phone.Tap(phone.Find<SfButtonExt>(b => b.GroupIndex == 2 && b.ItemIndex == 0));
            Choose(phone, "必须佩戴安全帽", "正确");
            Assert.Equal("三、判断题", phone.Ui(() => vm.Title));
            // A zero-second wait makes Find fail unless the button is already present; its
            // background must then be #FFCA6D once that question is answered.
            Assert.Equal(Color.FromHex("#FFCA6D"), phone.Ui(() => phone.Find<SfButtonExt>(b => b.GroupIndex == 2 && b.ItemIndex == 0, 0).BackgroundColor));
            phone.Tap(phone.Find<SfButtonExt>(b => b.GroupIndex == 0 && b.ItemIndex == 1));
            Choose(phone, "灭火器压力表指针", "红色区域");
            phone.Tap(phone.Find<SfButtonExt>(b => b.GroupIndex == 1 && b.ItemIndex == 0));
            Choose(phone, "个人防护用品", "手机");
            phone.Tap(phone.Button("提交试卷"));
            phone.Answer("你确定要提交吗？");
            phone.On<TestExamResultFalsePage>();
            phone.Tap(phone.Named<SfButton>("backButton"));
            phone.On<ExamSummaryPage>();
            Assert.DoesNotContain(phone.Ui(() => Shell.Current.Navigation.NavigationStack.ToList()), p => p is TestExamPage);
        }

        [Fact]
        public void The_exam_submits_itself_when_its_time_runs_out()
        {
            var lms = CourseListTests.Confirmed(1003);
            // Sets the exam's time limit on the server before launch; with no answers given, the
            // auto-submitted exam scores 0.
            lms.Store.Materials.Single(m => m.Id == 4).QuizTime = 1;
            Phone.Run(GetType(), nameof(TimeRunsOut));
            Assert.Equal(0, CourseListTests.Course(lms, 1003, 4).Exams.Single().Score);
        }

        public static void TimeRunsOut()
        {
            var (phone, vm) = StartExam();
            phone.WaitUntil(() => vm.Minutes == "00" && vm.Seconds != "00");
            // Once the minutes read 00 and the seconds do not, under 60 seconds remain, so 75
            // seconds covers the rest of the countdown and the automatic submit.
            phone.On<TestExamResultFalsePage>(75);
            phone.Ui(() => Shell.Current.SendBackButtonPressed());
            phone.On<ExamSummaryPage>();
        }

        [Fact]
        public void Paging_an_exam_that_failed_to_load_leaves_the_page_as_it_is()
        {
            var lms = CourseListTests.Confirmed(1003);
            // Holding the Store's monitor blocks any server work that locks the Store, which keeps
            // the paper request pending. Enter and Exit must run on one thread; that holds here
            // because the scenario calls both itself and Offline runs its action directly.
            Phone.Run(GetType(), nameof(ExamNotLoaded), (Action)(() => Monitor.Enter(lms.Store)), (Action)(() => Monitor.Exit(lms.Store)));
        }

        /// <summary>The network drops while the server is still making the paper, so the paper cannot load.</summary>
        public static void ExamNotLoaded(Action holdServer, Action releaseServer)
        {
            var phone = CourseListTests.OpenCourses(1003, 1);
            phone.Tap(CourseListTests.Button(phone, "考试", "安全知识考试"));
            phone.On<ExamPopupPage>();
            holdServer();
            phone.Tap(phone.Button("确定"));
            Thread.Sleep(1000);
            // The server is released only after the network is off, so the paper cannot load.
            phone.Offline(releaseServer);
            phone.On<TestExamPage>();
            phone.Tap(phone.Button("上一题"));
            phone.Tap(phone.Button("下一题"));
            Assert.IsType<TestExamPage>(phone.Page);
        }

        [Fact]
        public void Leaving_the_exam_asks_first()
        {
            CourseListTests.Confirmed(1003);
            Phone.Run(GetType(), nameof(LeaveExam));
        }

        public static void LeaveExam()
        {
            var (phone, vm) = StartExam();
            // The back button is tried only once the countdown runs, so the final check shows that
            // leaving stops it.
            phone.WaitUntil(() => vm.TimeRuning);
            phone.Tap(phone.Named<SfButton>("backButton"));
            phone.Answer("你确定要退出考试吗？", false);
            Assert.IsType<TestExamPage>(phone.Page);
            phone.Tap(phone.Named<SfButton>("backButton"));
            phone.Answer("你确定要退出考试吗？");
            phone.On<ExamSummaryPage>();
            Assert.False(phone.Ui(() => vm.TimeRuning));
        }
    }
}
