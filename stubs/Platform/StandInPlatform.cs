// Stand-in for the phone's Xamarin.Forms platform (Android or iOS), which cannot run here: its
// services, what a platform head's LoadApplication does, and the renderers' part of Shell and
// WebView. It draws nothing, fetches nothing and runs no script.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace StandIn.Platform
{
    public static class StandInPlatform
    {
        /// <summary>What Forms.Init does on a phone: the services the shared code needs.</summary>
        public static void Init()
        {
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        /// <summary>What a platform head's LoadApplication does with the app it is handed.</summary>
        public static void LoadApplication(Application application)
        {
            application.DescendantAdded += (s, e) =>
            {
                if (e.Element is WebView webView)
                    RenderWebView(webView);
            };
            if (application.MainPage is Shell shell)
            {
                shell.Navigated += (s, e) => CreateCurrentContent(shell);
                CreateCurrentContent(shell);
            }
            application.MainPage.SendAppearing();
        }

        // Shell's renderer creates the page of the current content; a ContentTemplate has no other.
        static void CreateCurrentContent(Shell shell) =>
            ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();

        static void RenderWebView(WebView webView)
        {
            // Every script gives null here instead of being run in the page.
            webView.EvaluateJavaScriptRequested += script => Task.FromResult<string>(null);
            webView.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName)
                    Load(webView);
            };
            Load(webView);
        }

        static void Load(WebView webView)
        {
            if (!(webView.Source is UrlWebViewSource source))
                return;
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, source.Url);
            webView.SendNavigating(navigating);
            // Navigated reports Success without fetching any page, unlike a real renderer, which
            // reports how the load actually ended.
            if (!navigating.Cancel)
                webView.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, source.Url, WebNavigationResult.Success));
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// Runs the action at once on the calling thread, where Android's platform posts it to
            /// the main looper to run later.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action) => action();
            public Ticker CreateTicker() => throw new NotImplementedException();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => throw new NotImplementedException();
            public string GetMD5Hash(string input) => throw new NotImplementedException();
            /// <summary>
            /// Every named size gives 14 here, whereas Android maps Micro, Small, Medium and Large
            /// to different sizes.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => throw new NotImplementedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotImplementedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotImplementedException();
            public void OpenUriAction(Uri uri) => throw new NotImplementedException();
            public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotImplementedException();
            public void QuitApplication() => throw new NotImplementedException();
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotImplementedException();
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
