// Stand-in for the phone: what the phone's platform head gives Xamarin.Forms and the app (the UI
// thread, platform services, system resources, the SQLite file). There is no
// renderer: the screen is text (Screen.cs).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ObroTra.Interfaces;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ObroTra.StandIn
{
    /// <summary>
    /// The phone's single UI thread: work posted from anywhere is queued and run, one item at a
    /// time, on the thread that pumps it.
    /// </summary>
    public class UiLoop : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue =
            new BlockingCollection<(SendOrPostCallback, object)>();

        public Thread Thread { get; } = Thread.CurrentThread;

        public override void Post(SendOrPostCallback d, object state)
        {
            _queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        /// <summary>
        /// Runs queued work until nothing was posted, no HTTP request is under way and busy()
        /// is false for the quiet period, or the timeout passes; after each item, afterEach (what
        /// the screen does with the pages the work changed). False on timeout.
        /// </summary>
        public bool PumpUntilIdle(Func<bool> busy, TimeSpan quiet, TimeSpan timeout, Action afterEach)
        {
            var clock = Stopwatch.StartNew();
            var quietSince = clock.Elapsed;
            while (clock.Elapsed < timeout)
            {
                if (_queue.TryTake(out var work, 20))
                {
                    Run(work.Callback, work.State);
                    afterEach();
                    quietSince = clock.Elapsed;
                }
                else if (HttpWatch.InFlight > 0 || busy())
                {
                    quietSince = clock.Elapsed;
                }
                else if (clock.Elapsed - quietSince >= quiet)
                {
                    return true;
                }
            }
            return false;
        }

        private static void Run(SendOrPostCallback callback, object state)
        {
            try
            {
                callback(state);
            }
            catch (Exception e)
            {
                // An exception thrown out of an async void method lands here; a phone would crash.
                Console.WriteLine("EXCEPTION " + e.GetType().Name + ": " + e.Message);
                Console.Error.WriteLine(e);
            }
        }
    }

    /// <summary>
    /// Counts the HTTP requests under way (HttpClient's diagnostic events), so the screen waits
    /// for the service's answers.
    /// </summary>
    public class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static int _inFlight;

        public static int InFlight => Volatile.Read(ref _inFlight);

        public static void Start()
        {
            DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this);
            }
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.Request")
            {
                Interlocked.Increment(ref _inFlight);
            }
            else if (value.Key == "System.Net.Http.Response")
            {
                Interlocked.Decrement(ref _inFlight);
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }

    public class DevicePlatformServices : IPlatformServices
    {
        private readonly UiLoop _ui;
        private readonly string _storeFolder;

        public DevicePlatformServices(UiLoop ui, string dataFolder)
        {
            _ui = ui;
            _storeFolder = Path.Combine(dataFolder, "store");
        }

        public bool IsInvokeRequired => Thread.CurrentThread != _ui.Thread;

        public string RuntimePlatform => Xamarin.Forms.Device.Android;

        /// <summary>
        /// Always Light in this stub; on a device the platform services report the system's light
        /// or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            _ui.Post(_ => action(), null);
        }

        public Ticker CreateTicker()
        {
            return new DeviceTicker(_ui);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small:
                case NamedSize.Caption: return 12;
                case NamedSize.Medium:
                case NamedSize.Body:
                case NamedSize.Subtitle: return 16;
                case NamedSize.Large:
                case NamedSize.Title: return 22;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        /// <summary>
        /// The URI is never fetched in this stub, so every image source given by URI gets an empty
        /// stream. Xamarin.Forms' Android services download the URI's content instead.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            // No pictures are decoded here.
            return Task.FromResult<Stream>(new MemoryStream());
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new FolderStore(_storeFolder);
        }

        /// <summary>
        /// Only printed in this stub. On Android, Device.OpenUri starts an activity for the URI,
        /// such as the mail app for mailto: or the dialler for tel:.
        /// </summary>
        public void OpenUriAction(Uri uri)
        {
            Console.WriteLine("OPEN " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _ui.Post(__ =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }, null), null, interval, interval);
        }

        public void QuitApplication()
        {
            Console.WriteLine("QUIT");
            Environment.Exit(0);
        }

        /// <summary>
        /// Every view measures 0 by 0 here, whatever the constraints, whereas a platform head
        /// measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(0, 0));
        }

        /// <summary>
        /// The app's private storage (Xamarin.Forms caches downloaded pictures there): a folder.
        /// </summary>
        private class FolderStore : IIsolatedStorageFile
        {
            private readonly string _folder;

            public FolderStore(string folder)
            {
                _folder = folder;
                Directory.CreateDirectory(folder);
            }

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Path.Combine(_folder, path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path)
            {
                return Task.FromResult(Directory.Exists(Path.Combine(_folder, path)));
            }

            public Task<bool> GetFileExistsAsync(string path)
            {
                return Task.FromResult(File.Exists(Path.Combine(_folder, path)));
            }

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
            {
                return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(_folder, path))));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            {
                return OpenFileAsync(path, mode, access, FileShare.Read);
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                return Task.FromResult<Stream>(new FileStream(Path.Combine(_folder, path), mode, access, share));
            }
        }

        private class DeviceTicker : Ticker
        {
            private readonly UiLoop _ui;
            private Timer _timer;

            public DeviceTicker(UiLoop ui)
            {
                _ui = ui;
            }

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => _ui.Post(__ => SendSignals(), null), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }
    }

    public class DeviceSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // Empty in this stub; the platform heads fill it with the Device.Styles entries such
            // as BodyStyle and TitleStyle.
            return new ResourceDictionary();
        }
    }

    /// <summary>
    /// The phone head's ISQLite: sqlite-net on obrotra.db3 in the device's data folder, one
    /// connection for the app's life.
    /// </summary>
    public class DeviceSQLite : ISQLite
    {
        private readonly string _path;
        private SQLiteConnection _connection;

        public DeviceSQLite(string folder)
        {
            _path = Path.Combine(folder, "obrotra.db3");
        }

        public SQLiteConnection GetConnection()
        {
            return _connection ?? (_connection = new SQLiteConnection(_path));
        }

        public string GetDatabaseFilePath()
        {
            return _path;
        }
    }
}
