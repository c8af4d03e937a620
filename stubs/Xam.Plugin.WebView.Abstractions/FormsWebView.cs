// Stand-in for Xam.Plugin.WebView.Abstractions (FormsWebView), which cannot be had here. A new
// Source is loaded over HTTP: OnNavigationStarted is raised, the page is fetched, then
// OnContentLoaded is raised on the main thread; a page that fails to load raises nothing. No script
// runs.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xam.Plugin.WebView.Abstractions.Delegates;
using Xam.Plugin.WebView.Abstractions.Enumerations;
using Xamarin.Forms;

namespace Xam.Plugin.WebView.Abstractions.Delegates
{
    public class DecisionHandlerDelegate
    {
        public string Uri { get; set; }
        public bool Cancel { get; set; }
    }
}

namespace Xam.Plugin.WebView.Abstractions.Enumerations
{
    public enum WebViewContentType { Internet, LocalFile, StringData }
}

namespace Xam.Plugin.WebView.Abstractions
{
    public class FormsWebView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(FormsWebView), null,
            propertyChanged: (b, o, n) => ((FormsWebView)b).Navigate((string)n));

        readonly Dictionary<string, Action<string>> callbacks = new Dictionary<string, Action<string>>();

        public string Source { get => (string)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public WebViewContentType ContentType { get; set; }
        public string BaseUrl { get; set; }
        public string Content { get; private set; }

        public event EventHandler<DecisionHandlerDelegate> OnNavigationStarted;
        public event EventHandler OnContentLoaded;

        /// <summary>
        /// Callbacks are only stored here and nothing calls them, whereas in the plugin the page's
        /// script calls them by name.
        /// </summary>
        public void AddLocalCallback(string functionName, Action<string> action) => callbacks[functionName] = action;

        public Task<string> InjectJavascriptAsync(string js) => Task.FromResult<string>(null);

        /// <summary>
        /// Source is always fetched over HTTP whatever ContentType and BaseUrl say, whereas the
        /// plugin shows StringData as HTML and loads LocalFile from the app's files.
        /// </summary>
        async void Navigate(string uri)
        {
            if (string.IsNullOrEmpty(uri)) return;
            var request = new DecisionHandlerDelegate { Uri = uri };
            OnNavigationStarted?.Invoke(this, request);
            if (request.Cancel) return;
            string html;
            try
            {
                using (var client = new HttpClient()) html = await client.GetStringAsync(uri).ConfigureAwait(false);
            }
            catch (HttpRequestException)
            {
                return;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                if (Source != uri) return;
                Content = html;
                OnContentLoaded?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
