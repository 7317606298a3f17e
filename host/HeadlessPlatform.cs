// Stand-in for the Android Forms platform: headless Xamarin.Forms on a single-threaded main loop, alerts kept until answered.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ToolRegister.Host
{
    /// <summary>
    /// The main thread's queue: posted work and timers run one at a time on the thread that runs the loop,
    /// and awaits come back to it through this SynchronizationContext.
    /// </summary>
    public sealed class MainLoop : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback callback, object state)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly List<LoopTimer> timers = new List<LoopTimer>();
        readonly AutoResetEvent signal = new AutoResetEvent(false);
        int operations;
        int requests;

        public MainLoop(Thread thread)
        {
            Thread = thread;
        }

        public Thread Thread { get; internal set; }

        /// <summary>async void methods started on the loop and not finished yet.</summary>
        public int Operations => Volatile.Read(ref operations);

        /// <summary>HTTP requests the app has sent and not had answered yet.</summary>
        public int Requests => Math.Max(0, Volatile.Read(ref requests));

        /// <summary>True while the app waits on the user (an alert or action sheet is open).</summary>
        public Func<bool> WaitingForUser { get; set; } = () => false;

        /// <summary>Written for every exception the app leaves unhandled on the main thread.</summary>
        public Action<Exception> UnhandledException { get; set; } = ex => Console.Error.WriteLine(ex);

        public bool IsMainThread => Thread.CurrentThread == Thread;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
                queue.Enqueue((d, state));
            signal.Set();
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Exception error = null;
                Post(_ =>
                {
                    try { d(state); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                }, null);
                done.Wait();
                if (error != null)
                    throw new TargetInvocationException(error);
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        internal void RequestStarted() => Interlocked.Increment(ref requests);

        internal void RequestStopped() => Interlocked.Decrement(ref requests);

        public void BeginInvoke(Action action) => Post(_ => action(), null);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (gate)
                timers.Add(new LoopTimer { Due = DateTime.UtcNow + interval, Interval = interval, Callback = callback });
            signal.Set();
        }

        /// <summary>Runs one queued item or one due timer; false when there was nothing to run.</summary>
        public bool RunOne()
        {
            SendOrPostCallback callback = null;
            object state = null;
            LoopTimer timer = null;
            lock (gate)
            {
                if (queue.Count > 0)
                {
                    (callback, state) = queue.Dequeue();
                }
                else
                {
                    var now = DateTime.UtcNow;
                    timer = timers.Where(t => t.Due <= now).OrderBy(t => t.Due).FirstOrDefault();
                    if (timer != null)
                        timers.Remove(timer);
                }
            }
            if (callback == null && timer == null)
                return false;
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                if (callback != null)
                {
                    callback(state);
                }
                else if (timer.Callback())
                {
                    timer.Due = DateTime.UtcNow + timer.Interval;
                    lock (gate)
                        timers.Add(timer);
                }
            }
            catch (Exception ex)
            {
                UnhandledException?.Invoke(ex);
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
            return true;
        }

        /// <summary>Runs the loop until the condition holds (checked between items) or the timeout passes.</summary>
        public bool RunUntil(Func<bool> condition, TimeSpan timeout, WaitHandle wake = null)
        {
            var end = DateTime.UtcNow + timeout;
            while (!condition())
            {
                if (RunOne())
                    continue;
                var left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero)
                    return false;
                var wait = NextWait(left);
                if (wake == null)
                    signal.WaitOne(wait);
                else
                    WaitHandle.WaitAny(new[] { signal, wake }, wait);
            }
            return true;
        }

        /// <summary>
        /// Runs the loop until the app has settled: nothing queued, no timer due soon, no HTTP request open and
        /// no async void work left (unless the app waits on the user). Work that shows no progress for
        /// <paramref name="quiet"/> counts as settled, and <paramref name="limit"/> bounds the whole wait.
        /// </summary>
        public bool RunUntilIdle(TimeSpan? quiet = null, TimeSpan? limit = null)
        {
            var quietLimit = quiet ?? TimeSpan.FromSeconds(3);
            var end = DateTime.UtcNow + (limit ?? TimeSpan.FromSeconds(120));
            var lastWork = DateTime.UtcNow;
            var settledSince = DateTime.MaxValue;
            while (true)
            {
                if (RunOne())
                {
                    lastWork = DateTime.UtcNow;
                    settledSince = DateTime.MaxValue;
                    continue;
                }
                var now = DateTime.UtcNow;
                if (now >= end)
                    return false;
                bool timerSoon;
                lock (gate)
                    timerSoon = timers.Any(t => t.Due <= now + TimeSpan.FromSeconds(1));
                var busy = Requests > 0 || (Operations > 0 && !WaitingForUser());
                if (!busy && !timerSoon)
                {
                    // a short calm lets work finishing on other threads post back first
                    if (settledSince == DateTime.MaxValue)
                        settledSince = now;
                    if (now - settledSince >= TimeSpan.FromMilliseconds(30))
                        return true;
                }
                else if (Requests == 0 && now - lastWork >= quietLimit)
                {
                    // waiting on something that is not coming soon (a repeating timer, a task that never ends)
                    return true;
                }
                signal.WaitOne(NextWait(TimeSpan.FromMilliseconds(10)));
            }
        }

        TimeSpan NextWait(TimeSpan most)
        {
            lock (gate)
            {
                if (queue.Count > 0)
                    return TimeSpan.Zero;
                if (timers.Count > 0)
                {
                    var next = timers.Min(t => t.Due) - DateTime.UtcNow;
                    if (next < TimeSpan.Zero)
                        return TimeSpan.Zero;
                    if (next < most)
                        return next;
                }
            }
            return most;
        }

        class LoopTimer
        {
            public DateTime Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }
    }

    /// <summary>
    /// Headless Xamarin.Forms: the platform services, device info, system resources and the alert and
    /// action-sheet channel that the Android renderer would otherwise serve.
    /// </summary>
    public static class HeadlessPlatform
    {
        static readonly object gate = new object();
        static readonly List<object> dialogs = new List<object>();
        static readonly List<string> phoneRequests = new List<string>();
        static readonly object subscriber = new object();
        static bool registered;

        public static MainLoop Loop { get; private set; }

        /// <summary>Alerts (AlertArguments) and action sheets (ActionSheetArguments) open, the last one on top.</summary>
        public static IReadOnlyList<object> Dialogs
        {
            get { lock (gate) return dialogs.ToList(); }
        }

        public static object TopDialog
        {
            get { lock (gate) return dialogs.LastOrDefault(); }
        }

        /// <summary>What the app asked of the phone through Forms (Device.OpenUri, quit) and the host's services.</summary>
        public static IReadOnlyList<string> PhoneRequests
        {
            get { lock (gate) return phoneRequests.ToList(); }
        }

        public static void RecordPhoneRequest(string request)
        {
            lock (gate)
                phoneRequests.Add(request);
        }

        /// <summary>
        /// Sets Forms up on the calling thread, which becomes the main thread. Calling it again starts over
        /// (new loop on the calling thread, no open dialogs).
        /// </summary>
        public static void Init()
        {
            Loop = new MainLoop(Thread.CurrentThread);
            Loop.WaitingForUser = () => TopDialog != null;
            SynchronizationContext.SetSynchronizationContext(Loop);
            lock (gate)
            {
                dialogs.Clear();
                phoneRequests.Clear();
            }
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            if (registered)
                return;
            registered = true;
            Xamarin.Forms.DependencyService.Register<ISystemResourcesProvider, HeadlessResourcesProvider>();
            HttpRequestWatcher.Start();
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, args) => Open(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, args) => Open(args));
        }

        static void Open(object dialog)
        {
            lock (gate)
                dialogs.Add(dialog);
        }

        /// <summary>
        /// Presses the button of the top alert or action sheet whose text matches (case-insensitive); with no
        /// text, the only button of a one-button alert. False when nothing matches.
        /// </summary>
        public static bool Answer(string text)
        {
            var dialog = TopDialog;
            if (dialog is AlertArguments alert)
            {
                bool result;
                if (string.IsNullOrEmpty(text) && alert.Accept == null)
                    result = false;
                else if (alert.Accept != null && Same(alert.Accept, text))
                    result = true;
                else if (alert.Cancel != null && Same(alert.Cancel, text))
                    result = false;
                else
                    return false;
                Close(dialog);
                alert.SetResult(result);
                return true;
            }
            if (dialog is ActionSheetArguments sheet)
            {
                var choice = (sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Cancel, sheet.Destruction })
                    .FirstOrDefault(b => b != null && Same(b, text));
                if (choice == null)
                    return false;
                Close(dialog);
                sheet.SetResult(choice);
                return true;
            }
            return false;
        }

        /// <summary>The phone's back button on an open alert or action sheet: it closes as cancelled.</summary>
        public static bool DismissDialog()
        {
            var dialog = TopDialog;
            if (dialog == null)
                return false;
            Close(dialog);
            if (dialog is AlertArguments alert)
                alert.SetResult(false);
            else if (dialog is ActionSheetArguments sheet)
                sheet.SetResult(sheet.Cancel);
            return true;
        }

        static void Close(object dialog)
        {
            lock (gate)
                dialogs.Remove(dialog);
        }

        static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

        /// <summary>Marks a page (and the pages it contains) as shown by a platform, so its alerts go out.</summary>
        public static void EnablePage(Page page)
        {
            if (page == null)
                return;
            page.IsPlatformEnabled = true;
            foreach (var child in ChildPages(page))
                EnablePage(child);
        }

        internal static IEnumerable<Page> ChildPages(Page page)
        {
            switch (page)
            {
                case MasterDetailPage md:
                    if (md.Master != null) yield return md.Master;
                    if (md.Detail != null) yield return md.Detail;
                    break;
                case NavigationPage nav:
                    foreach (var p in nav.Navigation.NavigationStack) yield return p;
                    break;
                case TabbedPage tabs:
                    foreach (var p in tabs.Children) yield return p;
                    break;
                case CarouselPage carousel:
                    foreach (var p in carousel.Children) yield return p;
                    break;
            }
        }

        class HeadlessPlatformServices : IPlatformServices
        {
            static readonly HttpClient http = new HttpClient();

            public bool IsInvokeRequired => !Loop.IsMainThread;

            public string RuntimePlatform => Device.Android;

            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => Loop.BeginInvoke(action);

            public Ticker CreateTicker() => new HeadlessTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            // The sizes of Android's named text sizes, in device-independent units.
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Title: return 24;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                var response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }

            public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage();

            public void OpenUriAction(Uri uri) => RecordPhoneRequest("open " + uri);

            public void StartTimer(TimeSpan interval, Func<bool> callback) => Loop.StartTimer(interval, callback);

            public void QuitApplication() => RecordPhoneRequest("quit the app");

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
        }

        // A phone-sized portrait screen.
        class HeadlessDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 2160);

            public override Size ScaledScreenSize => new Size(411.43, 822.86);

            public override double ScalingFactor => 2.625;
        }

        // No screen refresh here: animations end at once, as when the phone has animations switched off.
        class HeadlessTicker : Ticker
        {
            public override bool SystemEnabled => false;

            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }

        class HeadlessResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        // Forms' per-app file store, kept in the APP_DATA folder (or the temp folder) under "forms".
        class FolderStorage : IIsolatedStorageFile
        {
            static string Root
            {
                get
                {
                    var dir = Path.Combine(Environment.GetEnvironmentVariable("APP_DATA") ?? Path.Combine(Path.GetTempPath(), "ToolRegister.Host"), "forms");
                    Directory.CreateDirectory(dir);
                    return dir;
                }
            }

            static string Full(string path) => Path.Combine(Root, path.TrimStart('/', '\\'));

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        // Counts the app's open HTTP requests, so the loop does not count as settled while one is out.
        class HttpRequestWatcher : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            static readonly HttpRequestWatcher instance = new HttpRequestWatcher();

            public static void Start() => DiagnosticListener.AllListeners.Subscribe(instance);

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                    Loop?.RequestStarted();
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                    Loop?.RequestStopped();
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }
}
