/*
 * Covers the video and web (zip) courses of registration 1001, both reached from the course list:
 * the video through OpenVideo and the web course by tapping 岗位操作课件. WatchToEnd first opens and
 * leaves the PDF course and waits until that page has been garbage collected, then plays the video
 * through its quiz. Resume checks that an unfinished viewing continues from its stored time.
 * WebCourse checks the URL a web course opens with and that leaving the page completes the course.
 * Both players turn the activity to landscape, and portrait is restored on leaving.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Content.PM;
using System.Net.Http;
using MelmeLor.Training.App.Controls;
using MelmeLor.Training.App.Droid;
using MelmeLor.Training.App.Views.MyTraining;
using MelmeLor.Training.App.Views.MyTraining.PlayerDescription;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xunit;

namespace MelmeLor.Training.Tests
{
    public class VideoLearningTests
    {
        static (Phone, MyVideoPlayer) OpenVideo(Phone phone)
        {
            phone.Tap(CourseListTests.Button(phone, "学习", "消防知识视频"));
            phone.On<VideoPopupPage>();
            phone.Tap(phone.Button("确定"));
            phone.On<PlayerVideoPage>();
            return (phone, phone.Named<MyVideoPlayer>("VideoElement"));
        }

        [Fact]
        public void A_first_viewing_with_its_quiz_reaches_the_end()
        {
            var lms = CourseListTests.Confirmed(1001);
            lms.Store.Materials.Single(m => m.Id == 1).Points.ForEach(p => p.TriggerTime = 600);
            // Adds a multiple-choice question (Type 2) to material 2's first point; both of its
            // options are marked correct.
            lms.Store.Materials.Single(m => m.Id == 2).Points[0].Questions.Add(new LmsServer.Question
            {
                Id = 5032, Type = 2, Body = "哪些属于防护用品？",
                Answers = { new LmsServer.Option { Id = 50320, Flag = "A", Answer = "安全帽", IsCorrect = true }, new LmsServer.Option { Id = 50321, Flag = "B", Answer = "手套", IsCorrect = true } },
            });
            Phone.Run(GetType(), nameof(WatchToEnd));
            var record = CourseListTests.Course(lms, 1001, 2);
            // The end of the session is recorded after the scenario returns, so the Fact polls the
            // store until it is set.
            lms.Until(_ => record.Learnings.Single().End != null);
            // Each counter is 1 after one full viewing, and PrevPlayTime is stored as 10.
            Assert.Equal((1, 1, 1, 10), (record.ViewCount, record.ViewCompletedCount, record.BeginToEndCount, record.PrevPlayTime));
        }

        /// <summary>Opens the PDF course and leaves it again, keeping no reference to its page.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static WeakReference OpenAndLeavePdf(Phone phone)
        {
            PdfLearningTests.Open(phone);
            // Only a weak reference leaves this method; NoInlining keeps the page's strong
            // reference in this frame, so it ends when the method returns.
            var page = new WeakReference(phone.Page);
            phone.Tap(phone.Named<SfButton>("backButton"));
            phone.On<ExamSummaryPage>();
            return page;
        }

        public static void WatchToEnd()
        {
            var phone = CourseListTests.OpenCourses(1001, 4);
            var pdf = OpenAndLeavePdf(phone);
            var (_, player) = OpenVideo(phone);
            // Once the PDF page left before is collected, the video's quiz still closes on 确定.
            phone.WaitUntil(() => { GC.Collect(); GC.WaitForPendingFinalizers(); return !pdf.IsAlive; });
            phone.WaitUntil(() => MainActivity.ActivityInstance.RequestedOrientation == ScreenOrientation.Landscape);
            var quiz = phone.On<ExercisesTimePage>(10);
            // The quiz appears at second 4 of the video, with the player's controls hidden.
            Assert.Equal(4, phone.Ui(() => (int)player.CurrentTime.TotalSeconds));
            Assert.False(phone.Ui(() => player.DisplayControls));
            phone.Ui(() => Phone.Tree(quiz).OfType<SfRadioButton>().First(r => r.Text == "A、保护头部").IsChecked = true);
            // Both boxes of the multiple-choice question checked, then both unchecked, leave it unanswered.
            SfCheckBox Box(string text) => Phone.Tree(quiz).OfType<SfCheckBox>().Single(c => c.Text == text);
            // Checking and then unchecking both boxes leaves the question unanswered, so 确定 gives
            // the unanswered alert.
            phone.Ui(() => { Box("A、安全帽").IsChecked = true; Box("B、手套").IsChecked = true; Box("B、手套").IsChecked = false; Box("A、安全帽").IsChecked = false; });
            phone.Tap(phone.Button("确定"));
            phone.Answer("问题未回答完毕！");
            // Leaves only B checked, which counts as an answer and lets the quiz close.
            phone.Ui(() => { Box("A、安全帽").IsChecked = true; Box("B、手套").IsChecked = true; Box("A、安全帽").IsChecked = false; });
            phone.Tap(phone.Button("确定"));
            phone.On<PlayerVideoPage>();
            phone.Answer("恭喜您，已完整观看本视频！", false, 30);
            phone.WaitUntil(() => PopupNavigation.Instance.PopupStack.Count == 0);
            phone.WaitUntil(() => MainActivity.ActivityInstance.RequestedOrientation == ScreenOrientation.Portrait);
        }

        [Fact]
        public void An_unfinished_viewing_offers_to_continue_where_it_stopped()
        {
            var lms = CourseListTests.Confirmed(1001);
            // A stored play time of 6 is the point Resume expects playback to reach after the
            // choice is made.
            CourseListTests.Course(lms, 1001, 2).PrevPlayTime = 6;
            Phone.Run(GetType(), nameof(Resume));
            lms.Until(_ => CourseListTests.Course(lms, 1001, 2).Learnings.Single().End != null);
        }

        public static void Resume()
        {
            var (phone, player) = OpenVideo(CourseListTests.OpenCourses(1001, 4));
            phone.Answer("系统检测到该资源上次没有观看结束，请选择？", false);
            // Playback reaches at least the stored 6 seconds.
            phone.WaitUntil(() => player.CurrentTime.TotalSeconds >= 6);
            phone.Tap(phone.Named<SfButton>("button"));
            phone.WaitUntil(() => PopupNavigation.Instance.PopupStack.Count == 0);
        }

        [Fact]
        public void A_web_course_opens_on_the_training_host_and_completes_on_leaving()
        {
            var lms = CourseListTests.Confirmed(1001);
            var url = (string)Phone.Run(GetType(), nameof(WebCourse));
            var record = CourseListTests.Course(lms, 1001, 3);
            // The URL carries the record id, plan 1, user 1 and the course's upload path under the
            // server's WeixinWebView route.
            Assert.Equal($"{lms.Url}/WeixinWebView/ViewZip?id={record.Id}&planId=1&userId=1&file=/upload/course1", url);
            // Completion is recorded after the page is left, so the Fact waits for it.
            lms.Until(_ => record.ViewCompletedCount == 1);
            Assert.Equal(1, record.ViewCount);
            // The URL serves a page that contains 下一页.
            Assert.Contains("下一页", new HttpClient().GetStringAsync(url).Result);
        }

        public static string WebCourse()
        {
            var phone = CourseListTests.OpenCourses(1001, 4);
            phone.Tap(CourseListTests.Button(phone, "学习", "岗位操作课件"));
            phone.On<ZipPopupPage>();
            phone.Tap(phone.Button("确定"));
            var page = phone.On<PlayerZipPage>();
            var url = phone.WaitFor(() => (Phone.Tree(page).OfType<WebView>().Single().Source as UrlWebViewSource)?.Url);
            // Waiting for ReadyDataModel ensures the view model has loaded before the page is
            // left.
            phone.WaitUntil(() => ((MelmeLor.Training.App.ViewModels.MyTraining.PlayerZipViewModel)page.BindingContext).ReadyDataModel != null);
            Assert.Equal(ScreenOrientation.Landscape, MainActivity.ActivityInstance.RequestedOrientation);
            phone.Tap(phone.Named<SfButton>("button"));
            phone.On<ExamSummaryPage>();
            // Leaving the page restores portrait.
            phone.WaitUntil(() => MainActivity.ActivityInstance.RequestedOrientation == ScreenOrientation.Portrait);
            return url;
        }
    }
}
