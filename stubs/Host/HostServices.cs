// Stands in for what Forms.Init of the WPF / Android platform registers: platform services, ticker, device info, system resources.
using System;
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

namespace LannoTix.Host
{
    internal sealed class HostServices : IPlatformServices
    {
        private static readonly HttpClient _http = new HttpClient();
        private readonly UiLoop _loop;

        public HostServices(UiLoop loop)
        {
            _loop = loop;
        }

        public string RuntimePlatform { get; set; }

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public bool IsInvokeRequired => !_loop.IsCurrent;

        public void BeginInvokeOnMainThread(Action action) => _loop.Post(_ => action(), null);

        /// <summary>Like Device.StartTimer on the platforms: the callback runs on the UI thread and again while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            Task.Delay(interval).ContinueWith(_ => _loop.Post(__ =>
            {
                if (callback())
                {
                    StartTimer(interval, callback);
                }
            }, null));

        public Ticker CreateTicker() => new HostTicker();

        /// <summary>DependencyService scans these once; Xamarin.Forms.Xaml may not be loaded yet then.</summary>
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
            .Append(typeof(Xamarin.Forms.Xaml.Extensions).Assembly).Distinct().ToArray();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Medium => 18,
            NamedSize.Large => 22,
            _ => 14,
        };

        /// <summary>No renderer measures anything here; a rough text size.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(100, 20));

        public Color GetNamedColor(string name) => Color.Default;

        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => _http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Console.WriteLine("[ouvre] " + uri);

        public void QuitApplication() => HostPlatform.QuitRequested = true;
    }

    /// <summary>The animation clock: a frame every 16 ms on the UI thread while animations run (ScaleTo, FadeTo...).</summary>
    internal sealed class HostTicker : Ticker
    {
        private int _run;

        protected override void EnableTimer()
        {
            var run = ++_run;
            Device.StartTimer(TimeSpan.FromMilliseconds(16), () =>
            {
                if (run == _run)
                {
                    SendSignals();
                }
                return run == _run;
            });
        }

        protected override void DisableTimer() => _run++;
    }

    internal sealed class HostDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1280, 800);

        public override Size ScaledScreenSize => PixelScreenSize;

        public override double ScalingFactor => 1;
    }

    /// <summary>Application's constructor asks for the platform's system resources.</summary>
    internal sealed class HostResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
