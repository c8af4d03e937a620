using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Threading;
using Device = Android.Device;
using LmsServer;
using MelmeLor.Training.App.Droid;
using Microsoft.AspNetCore.Builder;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelmeLor.Training.Tests
{
    /// <summary>
    /// The server stand-in on a free port of 127.0.0.1 over a fresh copy of the seed, with the
    /// app's settings pointed at it and a settings file and data folder of its own. It runs until
    /// the test process ends, so that a call the app still makes after its test finds it there.
    /// </summary>
    public sealed class Lms
    {
        readonly WebApplication app;

        public Lms()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            app = Server.Create(new[] { "--urls", Url }, Path.Combine(AppContext.BaseDirectory, "seed.json"), out var store);
            Store = store;
            app.StartAsync().Wait();
            var data = Directory.CreateTempSubdirectory("lms").FullName;
            foreach (var name in new[] { "LMS_API_URL", "LMS_SITE_URL", "LMS_TRAINING_URL" }) Environment.SetEnvironmentVariable(name, Url);
            Environment.SetEnvironmentVariable("APP_SETTINGS_FILE", Path.Combine(data, "settings.json"));
            Environment.SetEnvironmentVariable("ANDROID_DATA", data);
        }

        public string Url { get; }
        public Store Store { get; }

        /// <summary>Waits until the server's data meets the condition: the app's last calls may still be on their way.</summary>
        public void Until(Func<Store, bool> condition, int seconds = 10)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (true)
            {
                lock (Store) if (condition(Store)) return;
                Assert.True(DateTime.UtcNow < until, "timed out waiting on the server");
                Thread.Sleep(50);
            }
        }
    }

    /// <summary>
    /// A person with the phone: launches the app in a process of its own (its assemblies load
    /// anew, as a new app process would), taps, types, answers alerts and reads the screen.
    /// </summary>
    public sealed class Phone
    {
        /// <summary>Runs a static scenario method of a test class in a fresh app process.</summary>
        public static object Run(Type type, string method, params object[] args)
        {
            var process = new AppProcess();
            var harness = process.LoadFromAssemblyPath(typeof(Phone).Assembly.Location).GetType(typeof(Phone).FullName);
            try
            {
                return harness.GetMethod(nameof(Execute), BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { type.FullName, method, args });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static object Execute(string type, string method, object[] args)
        {
            try
            {
                return typeof(Phone).Assembly.GetType(type).GetMethod(method).Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally
            {
                Device.Current?.MainLoop.Stop();
            }
        }

        class AppProcess : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }

        public Device Device { get; private set; }

        /// <summary>Taps the app's icon and waits for its first page.</summary>
        public static Phone Launch()
        {
            var phone = new Phone { Device = Device.Launch(typeof(MainActivity).Assembly) };
            phone.WaitFor(() => Shell.Current?.CurrentPage);
            return phone;
        }

        public T Ui<T>(Func<T> read)
        {
            T value = default;
            Device.MainLoop.Send(() => value = read());
            return value;
        }

        public void Ui(Action act) => Device.MainLoop.Send(act);

        /// <summary>Waits until the probe, run on the main thread, gives a value.</summary>
        public T WaitFor<T>(Func<T> probe, int seconds = 20) where T : class
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (true)
            {
                var value = Ui(probe);
                if (value != null) return value;
                Assert.True(DateTime.UtcNow < until, $"timed out waiting on the screen: {Ui(() => Page?.GetType().Name)} is up; alerts: {string.Join(" | ", Device.Screen.Alerts.Select(a => a.Message))}; errors: {string.Join(" | ", Device.MainLoop.Errors)}");
                Thread.Sleep(50);
            }
        }

        public void WaitUntil(Func<bool> condition, int seconds = 20) => WaitFor(() => condition() ? "" : null, seconds);

        /// <summary>The page on top: the newest popup, else the shell's current page.</summary>
        public Page Page => Ui(() => (Page)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? Shell.Current.CurrentPage);

        /// <summary>Waits for a page of type T on top.</summary>
        public T On<T>(int seconds = 20) where T : Page => WaitFor(() => ((Page)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? Shell.Current.CurrentPage) as T, seconds);

        public static IEnumerable<Element> Tree(Element root) =>
            new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(Tree));

        /// <summary>Waits for a view of type T in the tree of the top page that matches.</summary>
        public T Find<T>(Func<T, bool> match = null, int seconds = 20) where T : Element =>
            WaitFor(() => Tree(Page).OfType<T>().FirstOrDefault(e => match == null || match(e)), seconds);

        public SfButton Button(string text, int seconds = 20) => Find<SfButton>(b => b.Text == text, seconds);

        public T Named<T>(string name) where T : Element => WaitFor(() => Page.FindByName<T>(name));

        /// <summary>Focuses the field (the soft keyboard shows) and types the text.</summary>
        public void Type(Entry entry, string text) => Ui(() =>
        {
            Device.Keyboard.Focused = entry;
            Device.Keyboard.Showing = true;
            entry.Text = text;
        });

        /// <summary>Launches the app and signs in through the login page.</summary>
        public static Phone SignedIn(string account = "alice", string password = "alice123")
        {
            var phone = Launch();
            phone.On<MelmeLor.Training.App.Views.LoginPage>();
            phone.Type(phone.Named<Entry>("AccountEntry"), account);
            phone.Type(phone.Named<Entry>("PasswordEntry"), password);
            phone.Tap(phone.Button("登录"));
            phone.On<MelmeLor.Training.App.Views.HomePage>();
            return phone;
        }

        /// <summary>Taps the tab with that title in the tab bar.</summary>
        public void Tab(string title) => Ui(() =>
        {
            var item = Shell.Current.CurrentItem;
            item.CurrentItem = item.Items.Single(s => s.Title == title);
        });

        /// <summary>Scrolls the list to its end: the list asks its load-more command when it can run.</summary>
        public void LoadMore(Syncfusion.ListView.XForms.SfListView list) => Ui(() =>
        {
            if (list.LoadMoreCommand.CanExecute(list.LoadMoreCommandParameter)) list.LoadMoreCommand.Execute(list.LoadMoreCommandParameter);
        });

        /// <summary>The items the list on the top page shows, once it shows at least one.</summary>
        public List<T> Items<T>() where T : Element => WaitFor(() => { var items = Tree(Page).OfType<T>().ToList(); return items.Count > 0 ? items : null; });

        /// <summary>Does the act in airplane mode and answers the alert that says the network is off.</summary>
        public void Offline(Action act)
        {
            Device.AirplaneMode = true;
            act();
            Answer("网络未连接");
            Device.AirplaneMode = false;
        }

        public void Tap(SfButton button) => Ui(() => ((IButtonController)button).SendClicked());

        /// <summary>Whether the button can be tapped: it is enabled and its command can run.</summary>
        public bool Enabled(SfButton button) => Ui(() => button.IsEnabled && (button.Command?.CanExecute(button.CommandParameter) ?? true));

        public AlertArguments Alert(string text, int seconds = 20) => WaitFor(() => Device.Screen.Alerts.FirstOrDefault(a => a.Message?.Contains(text) == true), seconds);

        /// <summary>Waits for the alert and answers it with its accept (true) or cancel button.</summary>
        public void Answer(string text, bool accept = true, int seconds = 20) => Device.Screen.Answer(Alert(text, seconds), accept);
    }
}
