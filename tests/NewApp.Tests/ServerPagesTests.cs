using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using FreshMvvm;
using Microsoft.AspNetCore.Builder;
using NewApp.ConnectionHelper;
using NewApp.Dorrero;
using NewApp.Pages;
using NewApp.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace NewApp.Tests
{
    /// <summary>
    /// Starts stubs/ShopServer (its data.json) on 127.0.0.1 and a free port, once for the class.
    /// </summary>
    public sealed class ShopServerFixture : IAsyncLifetime
    {
        WebApplication _server;
        public string Url { get; private set; }

        public async Task InitializeAsync()
        {
            _server = ShopServer.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await _server.StartAsync();
            Url = _server.Urls.Single();
        }

        public Task DisposeAsync() => _server.DisposeAsync().AsTask();
    }

    /// <summary>
    /// The pages that call the servers, with App's server settings pointed at the stand-in.
    /// </summary>
    public class ServerPagesTests : StartedApp, IClassFixture<ShopServerFixture>
    {
        readonly string Server;

        public ServerPagesTests(ShopServerFixture server)
        {
            Server = server.Url;
            UseServer(Server);
            YouTubeChannelPageModel.ChannelId = "UCdorrero";
        }

        static void UseServer(string url) => App.ShopUrl = App.ShopNoWwwUrl = App.StoreSiteUrl = App.MediaUrl = App.YouTubeApiUrl = url;

        static void Until(Func<bool> done) => Assert.True(SpinWait.SpinUntil(done, 10000), "timed out");

        /// <summary>Taps the nearest view around e that has a recognizer, where the XAML puts it.</summary>
        static void TapAround(Element e)
        {
            while (!(e is View v && v.GestureRecognizers.Any())) e = e.Parent;
            ((View)e).GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped((View)e);
        }

        static void TapNamed(Page page, string name) => TapAround(page.FindByName<View>(name));

        static void Search(DorreroMain main) =>
            TapAround(main.Descendants().OfType<Image>().First(i => (i.Source as FileImageSource)?.File == "nextButton.png"));

        /// <summary>Waits for the list to fill, checks the names it shows and taps the first row.</summary>
        static void TapRow<T>(ListView list, Func<T, string> name, params string[] names)
        {
            Until(() => list.ItemsSource != null);
            Assert.Equal(names, list.ItemsSource.Cast<T>().Select(name));
            list.NotifyRowTapped(0, cell: null);
        }

        static ListView List(Page page) => page.FindByName<ListView>("lstUrunler");

        static void LogIn(DorreroLoginPage login, string user, string password)
        {
            login.FindByName<Entry>("txtKullaniciAdi").Text = user;
            login.FindByName<Entry>("txtSifre").Text = password;
            TapNamed(login, "btn_giris");
        }

        [Fact]
        public void Main_pickers_and_search_open_the_chosen_product()
        {
            var main = (DorreroMain)((NavigationPage)((FlyoutPage)App.MainPage).Detail).CurrentPage;
            void Pick(string label, string[] names)
            {
                TapNamed(main, label);
                var popup = Assert.IsType<DorreroPopupView>(TopModal);
                TapRow<DorreroPopupView.Category>(List(popup), c => c.Name, names);
                Until(() => TopModal == null);
                Assert.Equal(names[0], main.FindByName<Label>(label).Text);
            }
            Pick("lblKategori", new[] { "Mutfak", "Banyo" });
            Pick("lblAltKategori", new[] { "Tezgahlar", "Dolaplar" });
            Pick("lblUrun", new[] { "Granit Tezgah", "Mermer Tezgah" });

            Search(main);
            var product = Assert.IsType<DorreroUrunDetay>(TopModal);
            Until(() => product.FindByName<ScrollView>("ContainerScroll").IsVisible);
            Assert.Equal("Granit Tezgah", product.FindByName<Label>("lblName").Text);
            Assert.Equal("Granit tezgah", product.FindByName<Label>("lblDescription").Text);
            var pictures = new[] { "main_image", "lst_image1", "lst_image2", "lst_image3" }
                .Select(n => (product.FindByName<Image>(n).Source as UriImageSource)?.Uri).ToList();
            Assert.Equal(new[] { "granit-1", "granit-1", "granit-2" }.Select(f => new Uri(Server + "/wp-content/uploads/" + f + ".png")).Append(null), pictures);
            // The platform loads a picture through GetStreamAsync, null when the server has none.
            Assert.NotNull(Device.PlatformServices.GetStreamAsync(pictures[0], default).Result);
            Assert.Empty(Alerts);
        }

        [Fact]
        public void Category_subcategory_and_product_lists_fill_from_the_server()
        {
            Tap(Menu, "Ürünler");
            TapRow<DorreroKategoriler.Category>(List(Assert.IsType<DorreroKategoriler>(TopModal)), c => c.Name, "Mutfak", "Banyo");
            var sub = Assert.IsType<DorreroAltKategoriler>(TopModal);
            Assert.Equal("Mutfak", sub.FindByName<Label>("CustomNavBarTitle").Text);
            TapRow<DorreroAltKategoriler.Category>(List(sub), c => c.Name, "Tezgahlar", "Dolaplar");

            var products = Assert.IsType<DorreroUrunListesi>(TopModal);
            var flow = products.FindByName<ListView>("myfloatList");
            Until(() => flow.BindingContext != null);
            Assert.Equal(new[]
            {
                ("Granit Tezgah", "Granit tezgah", Server + "/wp-content/uploads/granit-1.png"),
                ("Mermer Tezgah", "Mermer tezgah", Server + "/wp-content/uploads/mermer-1.png")
            }, ((IEnumerable<DorreroUrunListesi.MyProduct>)flow.BindingContext).Select(p => (p.name, p.short_description, p.product_picture)));
            Assert.Empty(Alerts);
        }

        [Fact]
        public void Login_refuses_a_wrong_password_and_stores_the_user_with_the_right_one()
        {
            Tap(Menu, "Profil");
            var login = Assert.IsType<DorreroLoginPage>(TopModal);
            LogIn(login, "demo", "yanlis");
            Until(() => Alerts.Count == 1);
            Assert.Equal(("Hata!", "Kullanıcı adı veya şifre hatalı."), (Alerts[0].Title, Alerts[0].Message));
            Assert.Null(new SQLiteManager().GetFirstUser());

            var before = App.MainPage;
            LogIn(login, "demo", "demo123");
            Until(() => App.MainPage != before);
            Assert.Equal("Giriş yapıldı", Alerts[1].Message);
            Assert.Equal("demo@shop.example", new SQLiteManager().GetFirstUser().Email);
            Tap(Menu, "Profil");
            Assert.Equal("demo@shop.example", Assert.IsType<DorreroProfil>(TopModal).FindByName<Label>("lblEmail").Text);
        }

        [Fact]
        public void Registration_adds_a_user_who_can_then_log_in()
        {
            Tap(Menu, "Profil");
            var login = Assert.IsType<DorreroLoginPage>(TopModal);
            TapNamed(login, "lblKayit");
            var register = Assert.IsType<DorreroRegisterPage>(TopModal);
            register.FindByName<Entry>("txtKullaniciAdi").Text = "zeynep";
            register.FindByName<Entry>("txtEmail").Text = "zeynep@example.com";
            register.FindByName<Entry>("txtSifre").Text = "gizli1";
            TapNamed(register, "btn_giris");
            Until(() => TopModal == login);
            Assert.Equal("Kayıt başarılı.", Alerts.Single().Title);

            var before = App.MainPage;
            LogIn(login, "zeynep", "gizli1");
            Until(() => App.MainPage != before);
            Assert.Equal("zeynep@example.com", new SQLiteManager().GetFirstUser().Email);
        }

        [Fact]
        public void Medya_lists_the_channels_videos()
        {
            Tap(Menu, "Medya");
            var page = Assert.IsType<YouTubeChannelPage>(Assert.IsType<FreshNavigationContainer>(TopModal).CurrentPage);
            var items = ((YouTubeChannelPageModel)page.BindingContext).Items;
            Until(() => items.Count == 3);
            Assert.Equal(new[]
            {
                ("vid-dolap", "Üst dolap kurulumu", 830),
                ("vid-tezgah", "Granit tezgah montajı", 1520),
                ("vid-lavabo", "Lavabo seçimi", 410)
            }, items.Select(i => (i.VideoId, i.Title, i.ViewCount.Value)));
            Assert.All(items, i => Assert.Equal(Server + "/vi/" + i.VideoId + "/hqdefault.png", i.HighThumbnailUrl));
            Assert.Empty(Alerts);
        }

        [Fact]
        public void With_the_server_down_each_page_shows_its_error_alert()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            UseServer("http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port);
            free.Stop();
            var main = (DorreroMain)((NavigationPage)((FlyoutPage)App.MainPage).Detail).CurrentPage;
            var shown = new List<(Type, string)>();
            void Expect(Type page, Action open)
            {
                open();
                Until(() => Alerts.Count == shown.Count + 1);
                shown.Add((page, Alerts.Last().Message));
            }

            Expect(typeof(DorreroPopupView), () => TapNamed(main, "lblKategori"));
            // What the popups would send: a category, then a subcategory, then a product, each searched.
            foreach (var (id, page) in new[] { ("SetKategoriId", typeof(DorreroAltKategoriler)), ("SetAltKategoriId", typeof(DorreroUrunListesi)), ("SetUrunId", typeof(DorreroUrunDetay)) })
                Expect(page, () =>
                {
                    MessagingCenter.Send(main, id, "1");
                    Search(main);
                });
            Expect(typeof(DorreroKategoriler), () => Tap(Menu, "Ürünler"));
            Expect(typeof(YouTubeChannelPage), () => Tap(Menu, "Medya"));
            Tap(Menu, "Profil");
            var login = (DorreroLoginPage)TopModal;
            Expect(typeof(DorreroLoginPage), () => LogIn(login, "demo", "demo123"));
            TapNamed(login, "lblKayit");
            Expect(typeof(DorreroRegisterPage), () => TapNamed(TopModal, "btn_giris"));

            Assert.Equal(new[]
            {
                (typeof(DorreroPopupView), "Bir sorunla karşılaşıldı."),
                (typeof(DorreroAltKategoriler), "Bir sorunla karşılaşıldı."),
                (typeof(DorreroUrunListesi), "Bir sorunla karşılaşıldı."),
                (typeof(DorreroUrunDetay), "Bir sorunla karşılaşıldı."),
                (typeof(DorreroKategoriler), "Bir sorunla karşılaşıldı."),
                (typeof(YouTubeChannelPage), "Bir sorunla karşılaşıldı."),
                (typeof(DorreroLoginPage), "Bir Hata Meydana Geldi"),
                (typeof(DorreroRegisterPage), "Bir hata meydana geldi")
            }, shown);
            Assert.Null(new SQLiteManager().GetFirstUser());
        }
    }
}
