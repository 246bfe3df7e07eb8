// Stand-in for the phone (the Android head can't be built here): starts the app headless with the
// platform services and sends page lifecycle as a phone's renderers would. Commands are in Commands.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Melbevex.Util;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Melbevex.Host
{
    public sealed partial class Phone
    {
        readonly object gate = new object();
        readonly List<object> dialogs = new List<object>();
        readonly List<string> messages = new List<string>();
        readonly HashSet<Element> hooked = new HashSet<Element>();
        readonly Dictionary<Element, Page> leaving = new Dictionary<Element, Page>();
        HostSyncService sync;

        Phone(string dataFolder)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            SQLite = new HostSQLite(DataFolder);
        }

        /// <summary>The phone started last in this process (Xamarin.Forms state is process-wide).</summary>
        public static Phone Current { get; private set; }
        /// <summary>MELBEVEX_DATA, else ./data.</summary>
        public static string DefaultDataFolder => Environment.GetEnvironmentVariable("MELBEVEX_DATA") is string d && d.Length > 0 ? d : "data";

        public string DataFolder { get; }
        public HostSQLite SQLite { get; }
        public MainLoop Loop { get; private set; }
        public App App { get; private set; }
        public Page MainPage => App?.MainPage;
        /// <summary>The page the user sees: the open menu, or the current page of the detail's navigation.</summary>
        public Page CurrentPage => Screen.VisiblePage(MainPage);
        /// <summary>Open alerts (AlertArguments) and action sheets (ActionSheetArguments), the top one last.</summary>
        public IReadOnlyList<object> Dialogs { get { lock (gate) return dialogs.ToList(); } }
        /// <summary>Everything printed: toasts, opened links and files, service and error lines.</summary>
        public IReadOnlyList<string> Messages { get { lock (gate) return messages.ToList(); } }
        /// <summary>Exceptions thrown by work on the main loop or by a command (on a phone, a crash).</summary>
        public List<Exception> Errors { get; } = new List<Exception>();
        public bool Exited { get; private set; }
        public TextWriter Out { get; set; } = Console.Out;
        /// <summary>How long a command waits for the app to go idle: MELBEVEX_WAIT_SECONDS, else 60.</summary>
        public TimeSpan IdleTimeout { get; set; } = TimeSpan.FromSeconds(
            int.TryParse(Environment.GetEnvironmentVariable("MELBEVEX_WAIT_SECONDS"), out int s) && s > 0 ? s : 60);

        /// <summary>Sets up the platform, registers the services over <paramref name="dataFolder"/> (null: DefaultDataFolder),
        /// creates the App and shows it. Calling it again replaces the previous phone: a fresh App, services on the new folder.</summary>
        public static Phone Start(string dataFolder = null, TextWriter output = null)
        {
            Current?.Shutdown();
            var phone = Current = new Phone(dataFolder ?? DefaultDataFolder);
            if (output != null) phone.Out = output;
            phone.Boot();
            return phone;
        }

        void Boot()
        {
            Loop = new MainLoop();
            AppWork.Watch(() => Loop.IsLoopThread);
            Loop.Error += e => { lock (gate) Errors.Add(e); Log($"[erro] {e.GetType().Name}: {e.Message}"); };
            Device.PlatformServices = new HeadlessPlatformServices(Loop, Log);
            Device.info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, HostSystemResources>();
            DependencyService.Register<IDeserializer, HostDeserializer>();
            DependencyService.RegisterSingleton<ISQLite>(SQLite);
            DependencyService.RegisterSingleton<IMessage>(new HostMessage(Log));
            DependencyService.RegisterSingleton<IGerenciarApp>(new HostGerenciarApp(this));
            DependencyService.RegisterSingleton<IServices>(sync = new HostSyncService(this));
            DadosDoUsuarioLogado.UsuarioDto = null;   // a fresh process has no one logged in
            DadosDoUsuarioLogado.BaixandoLiteraturas = false;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, a) => { lock (gate) dialogs.Add(a); });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (_, a) => { lock (gate) dialogs.Add(a); });
            Loop.Run(() =>
            {
                App = new App();
                App.DescendantAdded += (_, e) => Joined(e.Element);
                WatchPage(App, nameof(Application.MainPage), () => App.MainPage, () => true);
                JoinedTree(App);
                App.SendStart();
                Show(App.MainPage);
            });
            WaitIdle();
        }

        void Shutdown()
        {
            Exit();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            Loop?.Clear();
        }

        /// <summary>Ends the app (IGerenciarApp.Sair, or the "sair" command): no more commands run.</summary>
        public void Exit()
        {
            Exited = true;
            sync?.StopService();
        }

        public void Log(string line)
        {
            lock (gate) messages.Add(line);
            Out?.WriteLine(line);
            Out?.Flush();
        }

        /// <summary>Runs what is queued on the main loop now.</summary>
        public int Pump() => Loop.Pump();

        /// <summary>Pumps the main loop until, for 300 ms, nothing is queued and no task the app started from it
        /// (Task.Run: logins, loads, syncs) is still to run; false on timeout.</summary>
        public bool WaitIdle(TimeSpan? timeout = null)
        {
            var end = DateTime.UtcNow + (timeout ?? IdleTimeout);
            var quiet = System.Diagnostics.Stopwatch.StartNew();
            while (DateTime.UtcNow < end)
            {
                if (Loop.Pump(TimeSpan.FromMilliseconds(20)) > 0 || AppWork.Pending > 0)
                    quiet.Restart();
                else if (quiet.ElapsedMilliseconds >= 300)
                    return true;
            }
            return false;
        }

        void OnLoop(Action action)
        {
            if (Loop.IsLoopThread) action();
            else Loop.Post(_ => action(), null);
        }

        #region Lifecycle, as a phone's renderers send it
        void JoinedTree(Element root)
        {
            Joined(root);
            foreach (var e in root.Descendants().ToList())
                Joined(e);
        }

        /// <summary>An element joined the tree: it is on a platform now; navigation containers are watched.</summary>
        void Joined(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            lock (gate)
                if (!(element is NavigationPage || element is MasterDetailPage) || !hooked.Add(element))
                    return;
            if (element is MasterDetailPage md)
                WatchPage(md, nameof(MasterDetailPage.Detail), () => md.Detail, () => Screen.IsOnScreen(md));
            if (!(element is NavigationPage nav))
                return;
            nav.Pushed += (_, e) => OnLoop(() =>
            {
                var stack = nav.Navigation.NavigationStack;
                if (!Screen.IsOnScreen(nav)) return;
                if (stack.Count > 1) Hide(stack[stack.Count - 2]);
                Show(e.Page);
            });
            nav.Popped += (_, e) => OnLoop(() => { if (Screen.IsOnScreen(nav)) { Hide(e.Page); Show(nav.CurrentPage); } });
            nav.PoppedToRoot += (_, e) => OnLoop(() =>
            {
                if (!Screen.IsOnScreen(nav)) return;
                foreach (var page in ((PoppedToRootEventArgs)e).PoppedPages) Hide(page);
                Show(nav.CurrentPage);
            });
        }

        /// <summary>When a page property (Application.MainPage, MasterDetailPage.Detail) changes on screen, the old page
        /// disappears and the new one appears. The app may change it off the UI thread; the events go to the main loop.</summary>
        void WatchPage(Element owner, string property, Func<Page> get, Func<bool> onScreen)
        {
            owner.PropertyChanging += (_, e) => { if (e.PropertyName == property) lock (gate) leaving[owner] = get(); };
            owner.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName != property) return;
                Page old, now = get();
                lock (gate) leaving.Remove(owner, out old);
                OnLoop(() => { if (!onScreen()) return; Hide(old); if (now != null) JoinedTree(now); Show(now); });
            };
        }

        static void Show(Page page)
        {
            if (page == null) return;
            page.SendAppearing();
            foreach (var child in Shown(page)) Show(child);
        }

        static void Hide(Page page)
        {
            if (page == null) return;
            foreach (var child in Shown(page).Reverse()) Hide(child);
            page.SendDisappearing();
        }

        static Page[] Shown(Page page) =>
            page is NavigationPage nav ? new[] { nav.CurrentPage }
            : page is MasterDetailPage md ? new[] { md.Master, md.Detail } : new Page[0];
        #endregion
    }
}
