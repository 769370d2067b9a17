// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init and FormsAppCompatActivity on a
// headless platform. There is no screen: one main thread runs posted work in order, pages get
// Appearing as a renderer would send it, and alerts are printed and answered by a setting.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, HeadlessResources>();
            DependencyService.Register<IDeserializer, HeadlessProperties>();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Shows the app: every element is marked as rendered, alerts are answered, and Appearing
        /// is sent to the page on top.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            // One screen answers alerts, whichever activity shows the app now.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(typeof(HeadlessPlatform), Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(HeadlessPlatform), Page.AlertSignalName, (page, alert) =>
            {
                var answer = alert.Cancel == null || HeadlessPlatform.AlertAnswer;
                HeadlessPlatform.Alerts.Add($"{alert.Title}: {alert.Message}");
                Console.WriteLine($"[alert] {alert.Title}: {alert.Message} -> {(answer ? alert.Accept ?? alert.Cancel : alert.Cancel)}");
                alert.SetResult(answer);
            });
            application.DescendantAdded += (s, e) => Track(e.Element);
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    FillScreen(application.MainPage);
                    foreach (var element in Enumerable.Prepend(application.MainPage.Descendants(), application.MainPage))
                        Track(element);
                    HeadlessPlatform.Appear();
                }
            };
            foreach (var element in application.Descendants())
                Track(element);
            FillScreen(application.MainPage);
            HeadlessPlatform.Appear();
        }

        /// <summary>The page shown takes the whole screen.</summary>
        static void FillScreen(Page page) => page?.Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize));

        static readonly HashSet<Element> tracked = new HashSet<Element>();

        static void Track(Element element)
        {
            if (!tracked.Add(element))
                return;
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            if (element is NavigationPage navigation)
            {
                // As on Android, the pages learn of a push or pop once its transition is over.
                navigation.Pushed += (s, e) => HeadlessPlatform.AfterTransition(HeadlessPlatform.Appear);
                navigation.Popped += (s, e) => HeadlessPlatform.AfterTransition(HeadlessPlatform.Appear);
                navigation.PoppedToRoot += (s, e) => HeadlessPlatform.AfterTransition(HeadlessPlatform.Appear);
            }
            if (element is FlyoutPage flyout)
                flyout.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(FlyoutPage.Detail) || e.PropertyName == nameof(FlyoutPage.IsPresented))
                        HeadlessPlatform.Appear();
                };
        }
    }

    /// <summary>
    /// The main thread of the headless phone and what it shows.
    /// </summary>
    public static class HeadlessPlatform
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static int mainThreadId = -1;
        static int busy;
        static int pending;

        /// <summary>How alerts with a cancel button are answered: true is the accept button.</summary>
        public static bool AlertAnswer { get; set; } = true;

        /// <summary>Each alert shown, as "title: message".</summary>
        public static List<string> Alerts { get; } = new List<string>();

        public static bool IsMainThread => Thread.CurrentThread.ManagedThreadId == mainThreadId;

        /// <summary>Makes the calling thread the main thread and runs posted work until the process ends.</summary>
        public static void RunMainLoop()
        {
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
            foreach (var action in queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref busy);
                try { action(); }
                catch (Exception ex) { Console.WriteLine("[error] " + ex); }
                finally { Interlocked.Decrement(ref busy); }
            }
        }

        /// <summary>Starts the main loop on a thread of its own.</summary>
        public static void StartMainThread()
        {
            if (mainThreadId != -1)
                return;
            var started = new ManualResetEventSlim();
            var thread = new Thread(() => { mainThreadId = Thread.CurrentThread.ManagedThreadId; started.Set(); RunMainLoop(); }) { IsBackground = true, Name = "main" };
            thread.Start();
            started.Wait();
        }

        public static void Post(Action action) => queue.Add(action);

        /// <summary>Runs the action on the main thread once a page transition (250 ms) is over.</summary>
        public static void AfterTransition(Action action)
        {
            Interlocked.Increment(ref pending);
            Task.Delay(250).ContinueWith(_ => Post(() =>
            {
                Interlocked.Decrement(ref pending);
                action();
            }));
        }

        /// <summary>Runs the function on the main thread and waits for it and for the work it posts to finish.</summary>
        public static T Run<T>(Func<T> function)
        {
            if (IsMainThread)
                return function();
            var result = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { result.SetResult(function()); }
                catch (Exception ex) { result.SetException(ex); }
            });
            var value = result.Task.GetAwaiter().GetResult();
            WaitIdle();
            return value;
        }

        public static void Run(Action action) => Run(() => { action(); return true; });

        /// <summary>
        /// Waits until the main thread has had nothing to do for a short while and no event
        /// handler it started is still running (at most a minute).
        /// </summary>
        public static void WaitIdle(int quietMilliseconds = 100)
        {
            var quietSince = DateTime.UtcNow;
            var limit = DateTime.UtcNow.AddMinutes(1);
            while ((DateTime.UtcNow - quietSince).TotalMilliseconds < quietMilliseconds && DateTime.UtcNow < limit)
            {
                Thread.Sleep(10);
                if (queue.Count > 0 || busy > 0 || pending > 0)
                    quietSince = DateTime.UtcNow;
            }
        }

        /// <summary>The page on top: through flyouts, navigation stacks and modal pages.</summary>
        public static Page CurrentPage(Page page)
        {
            while (true)
            {
                if (page?.Navigation.ModalStack.Count > 0)
                    page = page.Navigation.ModalStack.Last();
                else if (page is FlyoutPage flyout)
                    page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                else if (page is IPageContainer<Page> container && container.CurrentPage != null && container.CurrentPage != page)
                    page = container.CurrentPage;
                else
                    return page;
            }
        }

        static Page shown;

        /// <summary>Sends Disappearing to the page that was on top and Appearing to the one now on top.</summary>
        public static void Appear()
        {
            var top = CurrentPage(Application.Current?.MainPage);
            if (top == shown || top == null)
                return;
            shown?.SendDisappearing();
            shown = top;
            top.SendAppearing();
        }

        class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread) d(state);
                else Run(() => d(state));
            }
            public override SynchronizationContext CreateCopy() => this;
            // An async void handler counts from its start to its end.
            public override void OperationStarted() => Interlocked.Increment(ref pending);
            public override void OperationCompleted() => Interlocked.Decrement(ref pending);
        }
    }

    class HeadlessPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !HeadlessPlatform.IsMainThread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => HeadlessPlatform.Post(action);
        public Ticker CreateTicker() => new HeadlessTicker();

        public Assembly[] GetAssemblies()
        {
            // Forms' XAML assembly must be among them, or style sheets are not found.
            _ = typeof(Xaml.Extensions).Assembly;
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 18;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new System.Net.Http.HttpClient())
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => Console.WriteLine($"[open] {uri}");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Task.Run(async () =>
            {
                var again = true;
                while (again)
                {
                    await Task.Delay(interval);
                    again = await Device.InvokeOnMainThreadAsync(callback);
                }
            });
        }

        public void QuitApplication() => Environment.Exit(0);

        /// <summary>No layout engine: every view asks for a fixed size.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
    }

    /// <summary>With no frames to draw, animations end at once.</summary>
    class HeadlessTicker : Ticker
    {
        public override bool SystemEnabled => false;
        protected override void EnableTimer() { }
        protected override void DisableTimer() { }
    }

    class HeadlessDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class HeadlessResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties, kept as JSON in the app's data folder.</summary>
    class HeadlessProperties : IDeserializer
    {
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), ".properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)).ToDictionary(p => p.Key, p => (object)p.Value)
                : new Dictionary<string, object>();
            return Task.FromResult(properties);
        }

        static readonly object writing = new object();

        /// <summary>Written on a worker thread, as Android does, from the values at that time.</summary>
        public Task SerializePropertiesAsync(IDictionary<string, object> properties) => Task.Run(async () =>
        {
            var values = await Device.InvokeOnMainThreadAsync(() => properties.ToDictionary(p => p.Key, p => p.Value?.ToString()));
            lock (writing)
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        });
    }
}
