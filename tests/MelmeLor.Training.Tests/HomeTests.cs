/*
 * Covers the home page after sign-in: the training cards and banners, the buttons on a card, the
 * empty view and pull-to-refresh, a plan whose period has not begun, and paging through the notice
 * list into a detail. Each [Fact] constructs an Lms before Phone.Run, because its constructor
 * starts the server and points the app at it.
 */
using System.Linq;
using FFImageLoading.Forms;
using MelmeLor.Training.App.Models;
using MelmeLor.Training.App.ViewModels.TrainingRecord;
using MelmeLor.Training.App.Views;
using MelmeLor.Training.App.Views.MyTraining;
using MelmeLor.Training.App.Views.TrainingRecord;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xam.Plugin.WebView.Abstractions;
using Xunit;

namespace MelmeLor.Training.Tests
{
    public class HomeTests
    {
        [Fact]
        public void Home_lists_the_users_trainings_and_banners_and_a_row_opens_its_next_page()
        {
            // Built only for its side effects: the server starts and the app's settings point to
            // it.
            new Lms();
            Phone.Run(GetType(), nameof(HomeRows));
        }

        public static void HomeRows()
        {
            var phone = Phone.SignedIn();
            var cards = phone.Items<MyTrainingCardViewTemplate>();
            Assert.Equal(13, cards.Count);
            // Only each banner's path is compared, because the host and port come from the
            // server's free port and differ between runs.
            var banners = phone.Ui(() => phone.Page.FindByName<CarouselView>("BannerView").ItemsSource.Cast<CachedImage>().Select(i => ((UriImageSource)i.Source).Uri.AbsolutePath).ToList());
            Assert.Equal(new[] { "/images/banner1.png", "/images/banner2.png", "/images/banner3.png" }, banners);
            var first = cards.Single(c => phone.Ui(() => ((MyTrainingDataModel)c.BindingContext).Id) == 1001);
            // The button is matched by sharing the card's bound model, so it is the 查看 of
            // registration 1001 and of no other card.
            phone.Tap(phone.Find<Syncfusion.XForms.Buttons.SfButton>(b => b.Text == "查看" && b.BindingContext == first.BindingContext));
            var detail = (TrainingRecordDetailViewModel)phone.On<TrainingRecordDetailPage>().BindingContext;
            phone.WaitUntil(() => detail.Id == 1001 && detail.DataList?.Any(d => d.TrainingMaterial == "消防知识视频") == true);
            phone.Tap(phone.Button("\uE600"));
            phone.On<HomePage>();
            // In the fresh seed 1001 is not confirmed, so 去培训 leads to ConfirmTrainingPage rather
            // than to the course list.
            phone.Tap(phone.Find<Syncfusion.XForms.Buttons.SfButton>(b => b.Text == "去培训" && ((MyTrainingDataModel)b.BindingContext).Id == 1001));
            phone.On<ConfirmTrainingPage>();
        }

        [Fact]
        public void With_no_trainings_home_shows_the_empty_view_until_a_pull_finds_one()
        {
            var lms = new Lms();
            var bob = lms.Store.Users.Single(u => u.Account == "bob");
            // Account bob starts with no registrations, so the empty view shows; register later
            // adds one in plan 2 under the Store's lock, the same lock Until takes.
            lms.Store.Registrations.RemoveAll(r => r.UserId == bob.Id);
            System.Action register = () => { lock (lms.Store) lms.Store.Register(lms.Store.Plans.Single(p => p.Id == 2), bob); };
            Phone.Run(GetType(), nameof(EmptyThenPull), register);
        }

        public static void EmptyThenPull(System.Action register)
        {
            var phone = Phone.SignedIn("bob", "bob123");
            var empty = phone.Find<MelmeLor.Training.App.Controls.EmptyView>();
            phone.WaitUntil(() => empty.IsVisible);
            register();
            // Pulls only after registering, so the refreshed list must hold exactly that one new
            // card.
            phone.Ui(() => phone.Page.FindByName<MelmeLor.Training.App.Controls.PullToRefresh>("MyListView").Pull());
            Assert.Single(phone.Items<MyTrainingCardViewTemplate>());
            phone.WaitUntil(() => !empty.IsVisible);
        }

        [Fact]
        public void A_plan_outside_its_period_shows_the_servers_message()
        {
            new Lms();
            Phone.Run(GetType(), nameof(UnavailablePlan));
        }

        public static void UnavailablePlan()
        {
            var phone = Phone.SignedIn();
            phone.Items<MyTrainingCardViewTemplate>();
            phone.Tap(phone.Find<Syncfusion.XForms.Buttons.SfButton>(b => b.Text == "去培训" && ((MyTrainingDataModel)b.BindingContext).Id == 1013));
            phone.Answer("培训尚未开始");
            Assert.IsType<HomePage>(phone.Page);
        }

        [Fact]
        public void Notices_page_through_to_the_last_and_a_detail_opens()
        {
            new Lms();
            Phone.Run(GetType(), nameof(Notices));
        }

        public static void Notices()
        {
            var phone = Phone.SignedIn();
            phone.Tap(phone.Named<Syncfusion.XForms.Buttons.SfButton>("NoticeButton"));
            phone.On<SystemNoticePage>();
            var list = phone.Named<SfListView>("ListView");
            // Notices arrive ten per page: 10, then 20, then 23 after the third page; a further
            // load-more must leave the count at 23.
            phone.WaitUntil(() => list.ItemsSource?.Cast<object>().Count() == 10);
            phone.LoadMore(list);
            phone.WaitUntil(() => list.ItemsSource.Cast<object>().Count() == 20);
            phone.LoadMore(list);
            phone.WaitUntil(() => list.ItemsSource.Cast<object>().Count() == 23);
            phone.LoadMore(list);
            Assert.Equal(23, phone.Ui(() => list.ItemsSource.Cast<object>().Count()));
            var last = phone.Ui(() => list.ItemsSource.Cast<SystemNoticeDataModel>().Last());
            Assert.Equal("安全生产通知（第1期）", last.Subject);
            // The detail button's text has two leading spaces and is matched exactly, together
            // with the row's model.
            phone.Tap(phone.Find<Syncfusion.XForms.Buttons.SfButton>(b => b.Text == "  查看详情》" && b.BindingContext == last));
            phone.On<NoticeDetailsPage>();
            var web = phone.Named<FormsWebView>("NoticeWebView");
            phone.WaitUntil(() => web.Content?.Contains("安全生产通知（第1期）") == true);
            phone.Tap(phone.Named<Syncfusion.XForms.Buttons.SfButton>("backButton"));
            phone.On<SystemNoticePage>();
        }
    }
}
