/*
 * Shows a popup list for picking one level of a three-step shop selection (top-level category,
 * sub-category or product), loads that level from the shop's WooCommerce REST API, and reports the
 * pick back to the main page. The constructor stores which level to show and the ids chosen so
 * far, then starts a timer whose first tick calls the matching loader. Each loader fills
 * lstUrunler with id/Name items and stops the ind activity indicator. A tap sends the chosen name
 * and id through MessagingCenter, resets the deeper levels, and closes the popup.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.Dorrero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroPopupView : PopupPage
    {
        /// <summary>
        /// _listData selects the level: 0 lists top-level categories, 1 lists sub-categories of
        /// _kategoriId, and 2 lists products of _altKategoriId. Any other value loads nothing and
        /// leaves the indicator running.
        /// </summary>
        private int _listData, _kategoriId, _altKategoriId, _productId;

        public DorreroPopupView(int listData, int kategoriId, int altKategoriId, int productId)
        {
            // This must run before TimerLoad, because TimerLoad uses ind, which the XAML creates.
            InitializeComponent();
            _listData = listData;
            _kategoriId = kategoriId;
            _altKategoriId = altKategoriId;
            _productId = productId;
            TimerLoad();
        }

        private async void GetAllCategories()
        {
            try
            {
                const string auth = "YOUR_BASE64_API_CREDENTIALS";
                // Each call builds its own client that sends the constant as a Basic Authorization
                // value and asks for JSON.
                var client = new HttpClient { DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue("Basic", auth), Accept = { new MediaTypeWithQualityHeaderValue("application/json") } } };
                // With parent=0 the API returns only categories that have no parent, which is the
                // top level.
                var response = await client.GetAsync(App.ShopNoWwwUrl + "/tr/wp-json/wc/v2/products/categories?parent=0");
                string content = await response.Content.ReadAsStringAsync();
                // Newtonsoft matches JSON property names case-insensitively, so a lowercase "name"
                // fills Name. A body that is not a JSON array makes this throw and lands in the
                // catch; a literal null body gives null, and the Count check then throws into the
                // catch too.
                var categories = JsonConvert.DeserializeObject<List<Category>>(content);
                if (categories.Count > 0)
                {
                    lstUrunler.ItemsSource = categories;
                }
                else
                {
                    await DisplayAlert("Uyarı", "Sonuç bulunamadı.", "Ok");
                }
            }
            catch (Exception)
            {
                await DisplayAlert("Uyarı", "Bir sorunla karşılaşıldı.", "Ok");
            }
            // This runs after success, after an empty result and after a caught failure, so the
            // indicator stops on every path.
            ind.IsRunning = false;
        }

        private async void GetAllSubCategories(int id)
        {
            try
            {
                const string auth = "YOUR_BASE64_API_CREDENTIALS";
                var client = new HttpClient { DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue("Basic", auth), Accept = { new MediaTypeWithQualityHeaderValue("application/json") } } };
                // This is the same request as the top-level loader, except that parent= the chosen
                // category id, so it lists that category's direct children.
                var response = await client.GetAsync(App.ShopNoWwwUrl + "/tr/wp-json/wc/v2/products/categories?parent=" + id);
                string content = await response.Content.ReadAsStringAsync();
                var categories = JsonConvert.DeserializeObject<List<Category>>(content);
                if (categories.Count > 0)
                {
                    lstUrunler.ItemsSource = categories;
                }
                else
                {
                    await DisplayAlert("Uyarı", "Sonuç bulunamadı.", "Ok");
                }
            }
            catch (Exception)
            {
                ind.IsRunning = false;
                await DisplayAlert("Uyarı", "Bir sorunla karşılaşıldı.", "Ok");
            }
            ind.IsRunning = false;
        }

        private async void GetAllProducts(int id)
        {
            try
            {
                const string auth = "YOUR_BASE64_API_CREDENTIALS";
                var client = new HttpClient { DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue("Basic", auth), Accept = { new MediaTypeWithQualityHeaderValue("application/json") } } };
                var response = await client.GetAsync(App.ShopNoWwwUrl + "/tr/wp-json/wc/v2/products?category=" + id);
                string content = await response.Content.ReadAsStringAsync();
                var products = JsonConvert.DeserializeObject<List<Product>>(content);
                // Products are projected into Category items so the list holds the same id/Name
                // shape at all three levels, and myList_ItemTapped can read any of them as
                // Category.
                var list = new List<Category>();
                // The early return skips the final IsRunning line, so the indicator is stopped
                // here first.
                if (products.Count <= 0)
                {
                    ind.IsRunning = false;
                    await DisplayAlert("Uyarı", "Ürün Bulunamadı.", "Ok");
                    return;
                }

                foreach (var product in products)
                {
                    list.Add(new Category { id = product.id, Name = product.name });
                }
                lstUrunler.ItemsSource = list;
            }
            catch (Exception)
            {
                ind.IsRunning = false;
                await DisplayAlert("Uyarı", "Bir sorunla karşılaşıldı.", "Ok");
            }
            ind.IsRunning = false;
        }

        private void TimerLoad()
        {
            ind.IsRunning = true;
            // For example, time starts at 1 and the first tick after one second drops it to 0,
            // which triggers the load. Later ticks take it to -1, -2 and so on, so the load
            // happens only once.
            double time = 1;
            Device.StartTimer(TimeSpan.FromSeconds(1), () => {
                time--;
                if (time == 0)
                {
                    if (_listData == 0)
                        GetAllCategories();
                    else if (_listData == 1)
                        GetAllSubCategories(_kategoriId);
                    else if (_listData == 2)
                        GetAllProducts(_altKategoriId);
                }

                return true;
            });
        }

        public class Category
        {
            public int id { get; set; }
            public string Name { get; set; }
        }

        public class Product
        {
            public int id { get; set; }
            public string name { get; set; }
            public string description { get; set; }
            public string short_description { get; set; }
            public List<ProductImage> images { get; set; }
        }

        public class ProductImage
        {
            public int id { get; set; }
            public string name { get; set; }
            public string src { get; set; }
        }

        private void myList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A new category makes earlier sub-category and product picks meaningless, so both are
            // reset to prompt text with id "0".
            if (_listData == 0)
            {
                var category = e.Item as Category;
                // MessagingCenter matches subscribers by sender type, so a fresh DorreroMain
                // instance reaches listeners on the main page.
                var _mainPage = new DorreroMain();
                MessagingCenter.Send(_mainPage, "SetKategoriName", category.Name);
                // Ids travel as strings, so listeners receive text rather than ints.
                MessagingCenter.Send(_mainPage, "SetKategoriId", category.id.ToString());
                MessagingCenter.Send(_mainPage, "SetAltKategoriName", "Alt Kategori Seçiniz");
                MessagingCenter.Send(_mainPage, "SetAltKategoriId", "0");
                MessagingCenter.Send(_mainPage, "SetUrunName", "Ürün Seçiniz");
                MessagingCenter.Send(_mainPage, "SetUrunId", "0");
                // PopAsync(true) closes this popup with animation; the call is not awaited, so the
                // handler returns at once.
                Rg.Plugins.Popup.Services.PopupNavigation.PopAsync(true);
            }
            else if (_listData == 1)
            {
                // Picking a sub-category keeps the category as it is and resets only the product.
                var category = e.Item as Category;
                var _mainPage = new DorreroMain();
                MessagingCenter.Send(_mainPage, "SetAltKategoriName", category.Name);
                MessagingCenter.Send(_mainPage, "SetAltKategoriId", category.id.ToString());
                MessagingCenter.Send(_mainPage, "SetUrunName", "Ürün Seçiniz");
                MessagingCenter.Send(_mainPage, "SetUrunId", "0");
                Rg.Plugins.Popup.Services.PopupNavigation.PopAsync(true);
            }
            else if (_listData == 2)
            {
                // At this level the items are the Category objects built in GetAllProducts, so id
                // is the product id.
                var category = e.Item as Category;
                var _mainPage = new DorreroMain();
                MessagingCenter.Send(_mainPage, "SetUrunName", category.Name);
                MessagingCenter.Send(_mainPage, "SetUrunId", category.id.ToString());
                Rg.Plugins.Popup.Services.PopupNavigation.PopAsync(true);
            }
        }
    }
}
