/*
 * Drives a three-level picker (category, subcategory, product) over a shop's REST catalogue and
 * opens a matching screen when the search button is tapped. Popups send back each choice as Name
 * and Id messages, which fill the fields and labels. GetAllCategories starts a chain without
 * awaiting it: it loads the top-level categories, then the first one's subcategories, then that
 * subcategory's products, writing only the first name at each level into a label. The loading
 * indicator started at the head of the chain is stopped at its end or on the first empty or failed
 * step. The ID fields use 0 to mean "nothing chosen", and the tap handlers branch on that.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System.Net.Http;
using System.Net.Http.Headers;
using FFImageLoading.Forms;

namespace NewApp.Dorrero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroMain : ContentPage
    {
        /// <summary>
        /// Each ID is 0 until its SetXxxId message arrives, and every tap handler treats 0 as "not
        /// chosen yet".
        /// </summary>
        int _kategoriId;
        string _kategoriName;
        int _altKategoriId;
        string _altKategoriName;
        int _productId;
        string _productName;

        /// <summary>
        /// Newtonsoft matches JSON keys to properties without regard to case, so Name still binds
        /// to a lowercase "name" key.
        /// </summary>
        public class Category
        {
            public int id { get; set; }
            public string Name { get; set; }
        }
        /// <summary>
        /// Only these keys are read from each product object; any other JSON keys are ignored.
        /// </summary>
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

        public DorreroMain()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            // Only messages sent with a DorreroMain instance as sender reach these handlers; they
            // store what the user picked in a popup. A selection is kept only once both its Name
            // and Id messages have arrived.
            MessagingCenter.Subscribe<DorreroMain, string>(this, "SetKategoriName", (sender, arg) =>
            {
                _kategoriName = arg.ToString();
                lblKategori.Text = _kategoriName;
            });
            MessagingCenter.Subscribe<DorreroMain, string>(this, "SetKategoriId", (sender, arg) =>
            {
                // A null string converts to 0, which reads as "not chosen"; a non-numeric string
                // throws inside the handler.
                _kategoriId = Convert.ToInt32(arg);
            });
            MessagingCenter.Subscribe<DorreroMain, string>(this, "SetAltKategoriName", (sender, arg) =>
            {
                _altKategoriName = arg.ToString();
                lblAltKategori.Text = _altKategoriName;
            });
            MessagingCenter.Subscribe<DorreroMain, string>(this, "SetAltKategoriId", (sender, arg) =>
            {
                _altKategoriId = Convert.ToInt32(arg);
            });
            MessagingCenter.Subscribe<DorreroMain, string>(this, "SetUrunName", (sender, arg) =>
            {
                _productName = arg.ToString();
                lblUrun.Text = _productName;
            });
            MessagingCenter.Subscribe<DorreroMain, string>(this, "SetUrunId", (sender, arg) =>
            {
                _productId = Convert.ToInt32(arg);
            });
        }

        async void OpenSideDrawer(object sender, EventArgs e)
        {
            await btnHamburger.ScaleTo(0.95, 100, Easing.CubicOut);
            await btnHamburger.ScaleTo(1, 50, Easing.CubicIn);
            // Only subscribers registered for DorreroMasterMain as the sender type receive
            // "Change"; the new instance serves only as that sender.
            MessagingCenter.Send(new DorreroMasterMain(), "Change");
        }

        async void GetAllCategories()
        {
            // The indicator stays on across the whole un-awaited chain; GetAllProducts or an
            // earlier empty or failed step turns it off.
            ind.IsRunning = true;
            try
            {
                var httpClient = new HttpClient();
                var authToken = "YOUR_BASIC_AUTH_TOKEN";
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authToken);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // The status code is not checked, so an error body either fails to deserialize as
                // a list or gives null, and either case ends in the catch block.
                var response = await httpClient.GetAsync(App.ShopUrl + "/tr/wp-json/wc/v2/products/categories?parent=0");
                var result = await response.Content.ReadAsStringAsync();

                var lssAllItems = JsonConvert.DeserializeObject<List<Category>>(result);
                if (lssAllItems.Count > 0)
                {
                    lblKategori.Text = lssAllItems[0].Name;
                    // Only the label is filled here; _kategoriId stays unchanged, so the
                    // subcategory popup still needs a real pick.
                    GetAllSubCategories(lssAllItems[0].id);
                }
                else
                {
                    ind.IsRunning = false;
                    await DisplayAlert("Uyarı", "Kategoriler Yüklenemedi.", "Ok");
                }
            }
            catch (Exception)
            {
                ind.IsRunning = false;
                await DisplayAlert("Uyarı", "Bir sorunla karşılaşıldı.", "Ok");
            }
        }
        async void GetAllSubCategories(int id)
        {
            try
            {
                var httpClient = new HttpClient();
                var authToken = "YOUR_BASIC_AUTH_TOKEN";
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authToken);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // For example, a first category with id 15 queries categories?parent=15.
                var response = await httpClient.GetAsync(App.ShopUrl + "/tr/wp-json/wc/v2/products/categories?parent=" + id);
                var result = await response.Content.ReadAsStringAsync();

                var lssAllItems = JsonConvert.DeserializeObject<List<Category>>(result);
                if (lssAllItems.Count > 0)
                {
                    lblAltKategori.Text = lssAllItems[0].Name;
                    // Fire-and-forget: any failure in GetAllProducts shows its own alert, not this
                    // method's.
                    GetAllProducts(lssAllItems[0].id);
                }
                else
                {
                    ind.IsRunning = false;
                    await DisplayAlert("Uyarı", "Alt Kategori Bulunamadı.", "Ok");
                }
            }
            catch (Exception)
            {
                ind.IsRunning = false;
                await DisplayAlert("Uyarı", "Bir sorunla karşılaşıldı.", "Ok");
            }
        }
        async void GetAllProducts(int id)
        {
            try
            {
                var httpClient = new HttpClient();
                var authToken = "YOUR_BASIC_AUTH_TOKEN";
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authToken);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // Products are filtered by the subcategory ID that GetAllSubCategories passed in.
                var response = await httpClient.GetAsync(App.ShopUrl + "/tr/wp-json/wc/v2/products?category=" + id);
                var result = await response.Content.ReadAsStringAsync();

                var lssAllItems = JsonConvert.DeserializeObject<List<Product>>(result);
                if (lssAllItems.Count > 0)
                {
                    lblUrun.Text = lssAllItems[0].name;
                }
                else
                {
                    ind.IsRunning = false;
                    await DisplayAlert("Uyarı", "Ürün Bulunamadı.", "Ok");
                }
            }
            catch (Exception)
            {
                ind.IsRunning = false;
                await DisplayAlert("Uyarı", "Bir sorunla karşılaşıldı.", "Ok");
            }
            // Reached on the success path too, which ends the indicator started in
            // GetAllCategories.
            ind.IsRunning = false;
        }

        void TimerLoad()
        {
            double time = 1;
            // The callback returns true, so it keeps firing every second. On the first tick time
            // goes from 1 to 0 and the load runs. After that time is -1, -2, and so on, so the
            // load runs only once.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                time--;
                if (time == 0)
                {
                    GetAllCategories();
                }
                return true;
            });
        }

        void Tapped_Kategoriler(object sender, EventArgs e)
        {
            // The first argument is 0, 1 or 2 in the three handlers, and the one ID each needs
            // goes in a different slot.
            PopupNavigation.Instance.PushAsync(new DorreroPopupView(0, 0, 0, 0), true);
        }
        void Tapped_AltKategoriler(object sender, EventArgs e)
        {
            // _kategoriId is set only by a SetKategoriId message, not by the automatic load, so
            // this alert shows until a category is picked.
            if (_kategoriId != 0)
            {
                PopupNavigation.Instance.PushAsync(new DorreroPopupView(1, _kategoriId, 0, 0), true);
            }
            else
            {
                DisplayAlert("Uyarı", "Önce bir kategori seçmelisiniz", "Ok");
            }
        }
        void Tapped_Urun(object sender, EventArgs e)
        {
            if (_altKategoriId != 0)
            {
                PopupNavigation.Instance.PushAsync(new DorreroPopupView(2, 0, _altKategoriId, 0), true);
            }
            else
            {
                DisplayAlert("Uyarı", "Önce bir alt kategori seçmelisiniz", "Ok");
            }
        }
        void Tapped_UrunAra(object sender, EventArgs e)
        {
            // The branches go from least to most chosen. For example, category 7 and subcategory
            // 12 with no product open the product list for 12. A case such as a product ID with no
            // category ID matches no branch, and the tap does nothing.
            if (_kategoriId == 0 && _altKategoriId == 0 && _productId == 0)
            {
                Navigation.PushModalAsync(new DorreroKategoriler());
            }
            else if (_kategoriId != 0 && _altKategoriId == 0 && _productId == 0)
            {
                Navigation.PushModalAsync(new DorreroAltKategoriler(_kategoriId, _kategoriName));
            }
            else if (_kategoriId != 0 && _altKategoriId != 0 && _productId == 0)
            {
                Navigation.PushModalAsync(new DorreroUrunListesi(_altKategoriId, _altKategoriName));
            }
            else if (_kategoriId != 0 && _altKategoriId != 0 && _productId != 0)
            {
                Navigation.PushModalAsync(new DorreroUrunDetay(_productId));
            }
        }
    }
}
