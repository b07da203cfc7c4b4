// Stands in for a Xamarin.Forms platform package (Xamarin.Forms.Platform.Android/iOS and its Forms.Init),
// which is not served: it puts in place the services Xamarin.Forms asks a platform for, on a machine
// with no screen. There is no main loop: every thread counts as the main thread.
using System;
using System.Collections.Generic;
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

namespace XamarinFormsPlatform
{
    /// <summary>
    /// What a platform does for Xamarin.Forms: Init puts its services in place (Forms.Init), LoadApplication
    /// shows the app's main page and keeps its modal pages (LoadApplication and the platform's navigation).
    /// A shown page is platform-enabled, so its alerts are sent ("Xamarin.SendAlert") for whoever shows them.
    /// </summary>
    public class Platform : INavigation
    {
        public static void Init()
        {
            Device.PlatformServices = new PlatformServices();
            Device.Info = new ScreenInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }

        public static void LoadApplication(Application app)
        {
            var platform = new Platform();
            app.NavigationProxy.Inner = platform;
            app.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(Application.MainPage)) return;
                platform._modals.Clear();
                Show(app.MainPage);
            };
            Show(app.MainPage);
            app.SendStart();
        }

        static void Show(Element page)
        {
            if (page == null) return;
            page.DescendantAdded += (s, e) => Enable(e.Element);
            Enable(page);
            foreach (var e in page.Descendants()) Enable(e);
        }

        static void Enable(Element e)
        {
            if (e is VisualElement v) v.IsPlatformEnabled = true;
        }

        readonly List<Page> _modals = new List<Page>();
        public IReadOnlyList<Page> ModalStack => _modals;

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);

        public Task PushModalAsync(Page page, bool animated)
        {
            _modals.Add(page);
            Show(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            var page = _modals[_modals.Count - 1];
            _modals.RemoveAt(_modals.Count - 1);
            return Task.FromResult(page);
        }

        // As on a phone, only modal pages are kept here; other navigation needs a NavigationPage.
        public IReadOnlyList<Page> NavigationStack => new Page[0];
        static NotSupportedException NoNavigationPage() => new NotSupportedException("Use a NavigationPage for this navigation.");
        public void InsertPageBefore(Page page, Page before) => throw NoNavigationPage();
        public void RemovePage(Page page) => throw NoNavigationPage();
        public Task<Page> PopAsync() => throw NoNavigationPage();
        public Task<Page> PopAsync(bool animated) => throw NoNavigationPage();
        public Task PopToRootAsync() => throw NoNavigationPage();
        public Task PopToRootAsync(bool animated) => throw NoNavigationPage();
        public Task PushAsync(Page page) => throw NoNavigationPage();
        public Task PushAsync(Page page, bool animated) => throw NoNavigationPage();
    }

    class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => false;
        public string RuntimePlatform => "Console";
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        public void BeginInvokeOnMainThread(Action action) => action();

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else timer.Dispose();
            });
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public Ticker CreateTicker() => new TimerTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        // Sizes a phone gives its named font sizes, in device-independent units.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 32;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await new HttpClient().GetAsync(uri, cancellationToken);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync() : null;
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore();

        // No browser here: the address to open is written out.
        public void OpenUriAction(Uri uri) => Console.WriteLine("Open " + uri);

        public void QuitApplication() => Environment.Exit(0);

        // Nothing is drawn, so a view has no native size.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
    }

    class TimerTicker : Ticker
    {
        Timer _timer;
        protected override void EnableTimer() => _timer = new Timer(_ => SendSignals(), null, 0, 16);

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    // A phone's screen: 360 by 640 units at 3 pixels a unit.
    class ScreenInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    // The app's own store: a folder in the local application data.
    class FolderStore : IIsolatedStorageFile
    {
        static string Full(string path) =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IsolatedStorage", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}
