// Does a platform's part for the phone app: Forms.Init, the SQLite connection, new App(), LoadApplication.
using System;
using System.Linq;
using NewApp.ConnectionHelper;
using Xamarin.Forms;
using XamarinFormsPlatform;

Platform.Init();
DependencyService.Register<ISQLiteConnection, SQLiteConnectionHelper>();
// The servers the pages call: the stand-in stubs/ShopServer on this machine (see the README).
NewApp.App.ShopUrl = NewApp.App.ShopNoWwwUrl = NewApp.App.StoreSiteUrl = NewApp.App.MediaUrl = NewApp.App.YouTubeApiUrl = "http://127.0.0.1:5080";
NewApp.ViewModels.YouTubeChannelPageModel.ChannelId = "UCdorrero";
var app = new NewApp.App();
Platform.LoadApplication(app);

var main = (FlyoutPage)app.MainPage;
Console.WriteLine("Opens:  " + main.GetType().FullName);
Console.WriteLine("Detail: " + ((NavigationPage)main.Detail).CurrentPage.GetType().FullName);
Console.WriteLine("Menu:   " + main.Flyout.GetType().FullName);
foreach (var item in main.Flyout.Descendants().OfType<View>().Where(v => v.GestureRecognizers.Count > 0))
    Console.WriteLine("  - " + string.Join(" ", item.Descendants().OfType<Label>().Select(l => l.Text)));
