// Stand-in for the phone (the Android head can't be built here): the headless Xamarin.Forms platform.
// A main loop that is the UI thread, Device.PlatformServices, Device.info and the Forms-internal services.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Melbevex.Host
{
    /// <summary>The UI thread: a queue of posts that runs on whichever thread pumps it.</summary>
    public sealed class MainLoop : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback Callback, object State)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        readonly AutoResetEvent posted = new AutoResetEvent(false);
        int pumpingThread = -1;

        /// <summary>An exception thrown by posted work (an async void handler, a timer callback).</summary>
        public event Action<Exception> Error;

        public bool IsLoopThread => Environment.CurrentManagedThreadId == pumpingThread;

        public override void Post(SendOrPostCallback d, object state) { queue.Enqueue((d, state)); posted.Set(); }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsLoopThread) { d(state); return; }
            using (var done = new ManualResetEventSlim())   // waits for the next pump
            {
                Post(_ => { try { d(state); } finally { done.Set(); } }, null);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs <paramref name="action"/> as the UI thread (this context current, IsInvokeRequired false).</summary>
        public T Run<T>(Func<T> action)
        {
            var oldContext = Current;
            int oldThread = pumpingThread;
            SetSynchronizationContext(this);
            pumpingThread = Environment.CurrentManagedThreadId;
            try { return action(); }
            finally { pumpingThread = oldThread; SetSynchronizationContext(oldContext); }
        }

        public void Run(Action action) => Run(() => { action(); return 0; });

        /// <summary>Runs what was queued when called (waiting up to <paramref name="wait"/> for a first post); returns how many ran.</summary>
        public int Pump(TimeSpan wait = default)
        {
            if (queue.IsEmpty && wait > TimeSpan.Zero)
                posted.WaitOne(wait);
            return Run(() =>
            {
                int ran = 0;
                for (int n = queue.Count; ran < n && queue.TryDequeue(out var item); ran++)
                    try { item.Callback(item.State); }
                    catch (Exception e) { Error?.Invoke(e); }
                return ran;
            });
        }

        public void Clear() { while (queue.TryDequeue(out _)) { } }
    }

    /// <summary>Counts the tasks the app starts from the main loop (and those they start) that have not finished,
    /// through the runtime's own TPL events, so "idle" means the app's background work is done.</summary>
    sealed class AppWork : EventListener
    {
        static AppWork listener;
        static Func<bool> onLoop = () => false;
        [ThreadStatic] static int runningOurs;
        readonly HashSet<int> pending = new HashSet<int>();

        public static int Pending { get { lock (listener.pending) return listener.pending.Count; } }

        public static void Watch(Func<bool> isLoopThread)
        {
            onLoop = isLoopThread;
            listener = listener ?? new AppWork();
            lock (listener.pending) listener.pending.Clear();
        }

        protected override void OnEventSourceCreated(EventSource source)
        {
            if (source.Name == "System.Threading.Tasks.TplEventSource")
                EnableEvents(source, EventLevel.Informational, (EventKeywords)0x43);   // TaskTransfer | Tasks | TaskStops
        }

        protected override void OnEventWritten(EventWrittenEventArgs e)
        {
            int at = e.PayloadNames?.IndexOf("TaskID") ?? -1;
            if (at < 0 || !(e.Payload[at] is int id))
                return;
            lock (pending)
            {
                if (e.EventName == "TaskScheduled" && (runningOurs > 0 || onLoop()))
                    pending.Add(id);
                else if (e.EventName == "TaskStarted" && pending.Contains(id))
                    runningOurs++;
                else if (e.EventName == "TaskCompleted" && pending.Remove(id) && runningOurs > 0)
                    runningOurs--;
            }
        }
    }

    /// <summary>Device.PlatformServices for a phone without a screen: everything UI goes to the main loop.</summary>
    sealed class HeadlessPlatformServices : IPlatformServices
    {
        readonly MainLoop loop;
        readonly Action<string> log;

        public HeadlessPlatformServices(MainLoop loop, Action<string> log) { this.loop = loop; this.log = log; }

        public bool IsInvokeRequired => !loop.IsLoopThread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);

        readonly HashSet<Timer> timers = new HashSet<Timer>();   // kept referenced, or the GC would stop them

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Post(__ =>
            {
                if (callback()) return;
                timer.Dispose();
                lock (timers) timers.Remove(timer);
            }, null), null, Timeout.Infinite, Timeout.Infinite);
            lock (timers) timers.Add(timer);
            timer.Change(interval, interval);
        }

        public void OpenUriAction(Uri uri) => log($"[abrir] {uri}");

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size == NamedSize.Micro ? 10 : size == NamedSize.Small ? 14 : size == NamedSize.Large ? 22 : size == NamedSize.Title ? 24 : 16;

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public Ticker CreateTicker() => new LoopTicker();
        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(new MemoryStream());
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage on the host");
        public void QuitApplication() => log("[app] encerrar pedido pelo Forms");

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 100), 40));
    }

    /// <summary>Animation ticks every 16 ms, posted to the current main loop (Forms keeps one ticker per process).</summary>
    sealed class LoopTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer() => timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals(16)), null, 16, 16);

        protected override void DisableTimer() { timer?.Dispose(); timer = null; }
    }

    /// <summary>A phone screen of 360x640 dp at 3x.</summary>
    sealed class HostDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    sealed class HostSystemResources : ISystemResourcesProvider { public IResourceDictionary GetSystemResources() => new ResourceDictionary(); }

    /// <summary>Application.Properties, kept in memory while the phone runs.</summary>
    sealed class HostDeserializer : IDeserializer
    {
        IDictionary<string, object> saved = new Dictionary<string, object>();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync() =>
            Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>(saved));

        public Task SerializePropertiesAsync(IDictionary<string, object> properties) =>
            Task.FromResult(saved = new Dictionary<string, object>(properties));
    }
}
