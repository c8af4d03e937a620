/*
 * Tests the 我的培训 tab: paging the list of trainings, the filters of the search popup, and
 * confirming base information before the course list. OpenList switches tabs and waits for the
 * first page of ten rows; Filter opens the popup, sets fields on the main thread, presses a button
 * and waits for the row count that should follow. Rows reads the count on the main thread for
 * these waits.
 */
using System;
using System.Linq;
using MelmeLor.Training.App.Controls;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.ViewModels.TrainingRecord;
using MelmeLor.Training.App.Views.MyTraining;
using MelmeLor.Training.App.Views.TrainingRecord;
using Syncfusion.ListView.XForms;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xunit;

namespace MelmeLor.Training.Tests
{
    public class MyTrainingTests
    {
        /// <summary>
        /// Gives -1 when the list has no source yet, so waits on a count keep polling instead of
        /// throwing.
        /// </summary>
        static int Rows(Phone phone, SfListView list) => phone.Ui(() => list.ItemsSource?.Cast<object>().Count() ?? -1);

        static SfListView OpenList(Phone phone)
        {
            phone.Tab("我的培训");
            phone.On<MyTrainingPage>();
            var list = phone.Named<SfListView>("ListView");
            phone.WaitUntil(() => Rows(phone, list) == 10);
            return list;
        }

        [Fact]
        public void My_trainings_load_ten_at_a_time_and_a_card_opens_its_details()
        {
            new Lms();
            Phone.Run(GetType(), nameof(ListAndLoadMore));
        }

        public static void ListAndLoadMore()
        {
            var phone = Phone.SignedIn();
            var list = OpenList(phone);
            Assert.Equal(10, phone.Items<MyTrainingCardViewTemplate>().Count);
            // A load-more without network fails; the next one fetches that page again.
            phone.Offline(() => phone.LoadMore(list));
            phone.LoadMore(list);
            phone.WaitUntil(() => Rows(phone, list) == 13);
            // With all 13 rows loaded, another load-more must add nothing.
            phone.LoadMore(list);
            Assert.Equal(13, Rows(phone, list));
            var row = phone.Ui(() => list.ItemsSource.Cast<MyTrainingDataModel>().First());
            phone.Tap(phone.Find<SfButton>(b => b.Text == "查看" && b.BindingContext == row));
            var detail = phone.On<TrainingRecordDetailPage>();
            Assert.Equal(row.Id, phone.Ui(() => ((TrainingRecordDetailViewModel)detail.BindingContext).Id));
        }

        static void Filter(Phone phone, SfListView list, Action<MyTrainingSearchPopupPage> set, string button, int rows)
        {
            phone.Tap(phone.Find<SfButton>(b => b.Text == "\uE670"));
            var popup = phone.On<MyTrainingSearchPopupPage>();
            phone.Ui(() => set(popup));
            phone.Tap(phone.Button(button));
            // After any other button the popup stays open and is closed with 取消; pressing 取消
            // itself closes it without applying what set changed.
            if (button != "取消") phone.Tap(phone.Button("取消"));
            phone.On<MyTrainingPage>();
            phone.WaitUntil(() => Rows(phone, list) == rows);
        }

        [Fact]
        public void Each_filter_narrows_the_list_and_reset_clears_them()
        {
            new Lms();
            Phone.Run(GetType(), nameof(Filters));
        }

        public static void Filters()
        {
            var phone = Phone.SignedIn();
            var list = OpenList(phone);
            // Worked sequence: keyword 消防 leaves 1 row, clearing gives 10, status 2 gives 3 rows
            // all 培训中, choosing status 1 and then cancelling keeps 3, clearing gives 10 again.
            Filter(phone, list, p => Phone.Tree(p).OfType<NoBorderEntry>().First().Text = "消防", "筛选", 1);
            Assert.Equal("消防安全专项培训", phone.Ui(() => list.ItemsSource.Cast<MyTrainingDataModel>().Single().Name));
            Filter(phone, list, p => { }, "清空筛选", 10);
            Filter(phone, list, p => Phone.Tree(p).OfType<RadioButton>().Single(r => (string)r.Value == "2").IsChecked = true, "筛选", 3);
            Assert.All(phone.Ui(() => list.ItemsSource.Cast<MyTrainingDataModel>().ToList()), r => Assert.Equal("培训中", r.Status));
            Filter(phone, list, p => Phone.Tree(p).OfType<RadioButton>().Single(r => (string)r.Value == "1").IsChecked = true, "取消", 3);
            Filter(phone, list, p => { }, "清空筛选", 10);

            phone.Tap(phone.Find<SfButton>(b => b.Text == "\uE670"));
            phone.On<MyTrainingSearchPopupPage>();
            phone.Tap(phone.Find<SfButton>(b => b.Text == "\ue602"));
            var calendar = phone.On<CalendarView>();
            phone.Ui(() => calendar.FindByName<SfCalendar>("calendar").SelectedRange = new SelectionRange(new DateTime(2021, 1, 1), new DateTime(2021, 12, 31)));
            phone.Tap(phone.Button("确定"));
            var picker = phone.Find<DatePickerEntry>();
            // The field shows both dates joined by 至, with two spaces on each side.
            Assert.Equal("2021-01-01  至  2021-12-31", phone.Ui(() => picker.DateRange));
            phone.Tap(phone.Button("筛选"));
            phone.Tap(phone.Button("取消"));
            phone.WaitUntil(() => Rows(phone, list) == 8);
        }

        [Fact]
        public void Confirming_base_information_leads_to_the_course_list_once()
        {
            var lms = new Lms();
            Phone.Run(GetType(), nameof(Confirm));
            // The confirmation must persist on the server, not only in the app.
            Assert.True(lms.Store.Registrations.Single(r => r.Id == 1001).IsConfirmBaseInfo);
        }

        public static void Confirm()
        {
            var phone = Phone.SignedIn();
            var list = OpenList(phone);
            // Loads all 13 rows first, so registration 1001 is found whichever page it sits on.
            phone.LoadMore(list);
            phone.WaitUntil(() => Rows(phone, list) == 13);
            var row = phone.Ui(() => list.ItemsSource.Cast<MyTrainingDataModel>().Single(r => r.Id == 1001));
            phone.Tap(phone.Find<SfButton>(b => b.Text == "去培训" && b.BindingContext == row));
            phone.On<ConfirmTrainingPage>();
            // Polls until the user's name label is filled from the server before reading the other
            // labels.
            phone.WaitUntil(() => phone.Page.FindByName<Label>("UserNameLabel").Text == "Alice Wang");
            Assert.Equal("2026年度安全生产培训", phone.Ui(() => phone.Page.FindByName<Label>("NameLabel").Text));
            var next = phone.Named<SfButton>("NextButton");
            // Next stays unavailable until the confirmation box is ticked.
            Assert.False(phone.Enabled(next));
            phone.Ui(() => phone.Page.FindByName<CheckBox>("ConfirmCheckBox").IsChecked = true);
            Assert.True(phone.Enabled(next));
            phone.Tap(next);
            phone.On<ExamSummaryPage>();
            phone.Tap(phone.Button("\uE600"));
            phone.On<ConfirmTrainingPage>();
            phone.Tap(phone.Button("\uE600"));
            phone.On<MyTrainingPage>();
            phone.WaitUntil(() => Rows(phone, list) == 10);
            phone.LoadMore(list);
            phone.WaitUntil(() => Rows(phone, list) == 13);
            row = phone.Ui(() => list.ItemsSource.Cast<MyTrainingDataModel>().Single(r => r.Id == 1001));
            // Now that it is confirmed, the same 去培训 skips ConfirmTrainingPage and opens the
            // course list directly.
            phone.Tap(phone.Find<SfButton>(b => b.Text == "去培训" && b.BindingContext == row));
            phone.On<ExamSummaryPage>();
        }
    }
}
