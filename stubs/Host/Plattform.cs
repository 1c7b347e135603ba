// Stands in for the phone (the Android platform project): the Xamarin.Forms platform on net10.0 with one UI thread.
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    /// <summary>The one UI thread: a work queue with its SynchronizationContext. Counts running async-void operations.</summary>
    public sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> _warteschlange = new();
        readonly Thread _thread;
        int _operationen, _inArbeit;
        long _zuletzt = Environment.TickCount64;

        /// <summary>Called on the UI thread after each work item (e.g. to bring the screen state up to date).</summary>
        public Action NachJederArbeit;
        /// <summary>Exceptions that escape the app's work items (on a phone: a crash).</summary>
        public Action<Exception> Fehler = e => Console.Error.WriteLine("FEHLER: " + e);

        public UiThread()
        {
            _thread = new Thread(Laufen) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        void Laufen()
        {
            SetSynchronizationContext(this);
            foreach (var (arbeit, zustand) in _warteschlange.GetConsumingEnumerable())
            {
                Interlocked.Exchange(ref _inArbeit, 1);
                try { arbeit(zustand); if (zustand != Intern) NachJederArbeit?.Invoke(); }
                catch (Exception e) { Fehler(e is TargetInvocationException t ? t.InnerException : e); }
                if (zustand != Intern) _zuletzt = Environment.TickCount64;
                Interlocked.Exchange(ref _inArbeit, 0);
            }
        }

        public bool IstUiThread => Thread.CurrentThread == _thread;
        /// <summary>Nothing queued and nothing running.</summary>
        public bool Leer => _warteschlange.Count == 0 && _inArbeit == 0;
        /// <summary>Async-void operations (event handlers) not yet finished.</summary>
        public int Operationen => Volatile.Read(ref _operationen);
        public long MillisekundenSeitArbeit => Environment.TickCount64 - Interlocked.Read(ref _zuletzt);

        public override void Post(SendOrPostCallback d, object state) => _warteschlange.Add((d, state));
        public void Post(Action a) => Post(_ => a(), null);
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IstUiThread) { d(state); return; }
            Exception fehler = null;
            using var fertig = new ManualResetEventSlim();
            Post(z => { try { d(z); } catch (Exception e) { fehler = e; } finally { fertig.Set(); } }, state);
            fertig.Wait();
            if (fehler != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(fehler).Throw();
        }
        public T Send<T>(Func<T> f) { T r = default; Send(_ => r = f(), null); return r; }
        /// <summary>A look of the host on the UI thread; it does not count as the app's work.</summary>
        public T Abfragen<T>(Func<T> f) { T r = default; Send(_ => r = f(), Intern); return r; }
        static readonly object Intern = new();
        public override void OperationStarted() => Interlocked.Increment(ref _operationen);
        public override void OperationCompleted() => Interlocked.Decrement(ref _operationen);
        public override SynchronizationContext CreateCopy() => this;
    }

    /// <summary>Sets up Xamarin.Forms as a phone's platform project would (Device, DependencyService, culture).</summary>
    public static class Plattform
    {
        public static UiThread Ui { get; private set; }

        /// <summary>Once per process: Device.PlatformServices, Device.Info, idiom, system resources, culture de-DE.</summary>
        public static UiThread Starten()
        {
            if (Ui != null) return Ui;
            var kultur = new CultureInfo("de-DE");
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = kultur;
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = kultur;
            Ui = new UiThread();
            Device.PlatformServices = new PlattformDienste(Ui);
            Device.Info = new Geraet();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemRessourcen());
            return Ui;
        }

        /// <summary>VisualElement.IsPlatformEnabled has an internal setter; a renderer sets it on a phone.</summary>
        public static void PlattformAn(VisualElement e)
        {
            if (e != null && !e.IsPlatformEnabled)
                typeof(VisualElement).GetProperty(nameof(VisualElement.IsPlatformEnabled)).SetValue(e, true);
        }

        sealed class SystemRessourcen : ISystemResourcesProvider
        {
            /// <summary>
            /// Always empty here, while the Android platform fills this dictionary with the
            /// Device.Styles entries, so those styles find nothing.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        sealed class Geraet : DeviceInfo
        {
            /// <summary>
            /// Fixed sizes of one screen here; the Android platform reads them from the device's
            /// display.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 2340);
            public override Size ScaledScreenSize => new Size(411, 891);
            public override double ScalingFactor => 2.625;
        }

        sealed class Takt : Ticker
        {
            readonly UiThread _ui; Timer _timer;
            public Takt(UiThread ui) => _ui = ui;
            /// <summary>
            /// A thread-pool timer posts a tick to the UI queue every 16 ms, where Android drives
            /// the ticker from an animator tied to the display's frames.
            /// </summary>
            protected override void EnableTimer() => _timer = new Timer(_ => _ui.Post(() => SendSignals()), null, 16, 16);
            protected override void DisableTimer() { _timer?.Dispose(); _timer = null; }
        }

        sealed class PlattformDienste : IPlatformServices
        {
            readonly UiThread _ui;
            Assembly[] _assemblies;
            public PlattformDienste(UiThread ui) => _ui = ui;

            public bool IsInvokeRequired => !_ui.IstUiThread;
            /// <summary>
            /// Always Light here, unlike Android, which reports the system's dark or light setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;
            public void BeginInvokeOnMainThread(Action action) => _ui.Post(action);
            public Ticker CreateTicker() => new Takt(_ui);

            /// <summary>All assemblies beside the program, loaded once, so XmlnsDefinition and [Dependency] lookups find them.</summary>
            public Assembly[] GetAssemblies()
            {
                if (_assemblies == null)
                {
                    foreach (var datei in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                        try { AssemblyLoadContext.Default.LoadFromAssemblyName(AssemblyName.GetAssemblyName(datei)); } catch { }
                    _assemblies = AppDomain.CurrentDomain.GetAssemblies();
                }
                return _assemblies;
            }

            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            /// <summary>
            /// A fixed table that ignores the element type and useOldSizes, both of which the
            /// Android platform uses to pick a size.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
                NamedSize.Header => 96, NamedSize.Title => 24, NamedSize.Subtitle => 16, NamedSize.Caption => 12, _ => 14
            };
            public Color GetNamedColor(string name) => Color.Default;
            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
                await new HttpClient().GetStreamAsync(uri, cancellationToken);
            /// <summary>
            /// Throws here, where Android hands out the app's isolated storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("Kein IsolatedStorage auf diesem Rechner");
            /// <summary>
            /// Only prints the link, where Android starts an activity to open it.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.WriteLine("(öffnet " + uri + ")");
            public void QuitApplication() => Console.WriteLine("(App beendet sich)");
            /// <summary>
            /// Always zero by zero here, unlike Android, which measures the view through its native
            /// renderer.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => _ui.Post(() =>
                {
                    if (timer != null && !callback()) { timer.Dispose(); timer = null; }
                }), null, interval, interval);
            }
        }
    }
}
