using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NewApp;
using NewApp.ConnectionHelper;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using XamarinFormsPlatform;

// Xamarin.Forms keeps Application.Current, DependencyService and MessagingCenter in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NewApp.Tests
{
    /// <summary>
    /// Starts App as a platform would, on an empty app data folder (so App.DbName starts empty), and
    /// answers each alert with its first button (accept if it has one), as a user would.
    /// </summary>
    public abstract class StartedApp : IDisposable
    {
        protected readonly string DataFolder = Directory.CreateTempSubdirectory().FullName;
        protected readonly List<AlertArguments> Alerts = new List<AlertArguments>();
        protected readonly App App;

        protected StartedApp()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Platform.Init();
            DependencyService.Register<ISQLiteConnection, SQLiteConnectionHelper>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (page, alert) =>
            {
                Alerts.Add(alert);
                alert.SetResult(alert.Accept != null);
            });
            App = new App();
            Platform.LoadApplication(App);
        }

        protected Page Menu => ((FlyoutPage)App.MainPage).Flyout;

        protected Page TopModal => App.MainPage.Navigation.ModalStack.LastOrDefault();

        /// <summary>Taps the label's nearest view that has a TapGestureRecognizer, as the XAML wires it.</summary>
        protected static void Tap(Page page, string text)
        {
            Element e = page.Descendants().OfType<Label>().First(l => l.Text == text);
            while (!(e is View v && v.GestureRecognizers.Any(g => g is TapGestureRecognizer))) e = e.Parent;
            var view = (View)e;
            view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, "Xamarin.SendAlert");
            Directory.Delete(DataFolder, true);
        }
    }
}
