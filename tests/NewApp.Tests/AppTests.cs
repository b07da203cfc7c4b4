using System.Collections.Generic;
using System.Linq;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using NewApp.ConnectionHelper;
using NewApp.Dorrero;
using NewApp.Models;
using Xamarin.Forms;
using Xunit;

namespace NewApp.Tests
{
    public class AppTests : StartedApp
    {
        [Fact]
        public void Profil_opens_login_without_a_stored_user_and_the_profile_with_one()
        {
            Tap(Menu, "Profil");
            Assert.IsType<DorreroLoginPage>(TopModal);

            new SQLiteManager().AddUserIfNotExist(new UserList { Email = "ayse@example.com" });
            Tap(Menu, "Profil");
            var profile = Assert.IsType<DorreroProfil>(TopModal);
            Assert.Contains(profile.Descendants().OfType<Label>(), l => l.Text == "ayse@example.com");
        }

        [Fact]
        public void Logout_removes_the_stored_user_and_restarts_the_main_page()
        {
            new SQLiteManager().AddUserIfNotExist(new UserList { Email = "ayse@example.com" });
            var before = App.MainPage;
            Tap(Menu, "Profil");

            Tap(TopModal, "Çıkış");

            Assert.Equal("Çıkış Yapıldı.", Alerts.Single().Message);
            Assert.Null(new SQLiteManager().GetFirstUser());
            Assert.IsType<DorreroMasterMain>(App.MainPage);
            Assert.NotSame(before, App.MainPage);
            Assert.Empty(App.MainPage.Navigation.ModalStack);
        }

        [Fact]
        public void An_opened_notification_is_stored_and_listed()
        {
            var opened = new OSNotificationOpenedResult();
            opened.notification.payload.additionalData["key"] = "Kampanya başladı";
            opened.notification.payload.additionalData["type"] = "1";

            OneSignal.Current.RaiseNotificationOpened(opened);

            Assert.Equal("Kampanya başladı", new SQLiteManager().GetNotifications().Single().Message);
            var page = Assert.IsType<DorreroBildirim>(TopModal);
            var list = page.Descendants().OfType<ListView>().Single();
            Assert.Equal("Kampanya başladı", ((IEnumerable<AppNotification>)list.ItemsSource).Single().Message);
        }

        [Fact]
        public void Menu_items_without_content_show_an_alert()
        {
            Tap(Menu, "Bayiler");
            Tap(Menu, "Formlar");

            Assert.Equal(2, Alerts.Count);
            Assert.All(Alerts, a => Assert.Equal(("Uyarı", "Henüz İçerik Yok", "Tamam"), (a.Title, a.Message, a.Cancel)));
            Assert.Empty(App.MainPage.Navigation.ModalStack);
        }
    }
}
