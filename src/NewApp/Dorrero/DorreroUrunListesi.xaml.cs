/*
 * Shows one category's products in a list. The constructor puts the passed title in the custom
 * navigation bar and starts GetProducts. GetProducts fetches that category's products as JSON from
 * the shop's WooCommerce REST endpoint, turns each Product into a flatter MyProduct with
 * tag-stripped, shortened text and one picture, and binds the result to myfloatList. Tapping an
 * item opens DorreroUrunDetay modally for that product's id, and the back button pops the current
 * modal page.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.Dorrero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroUrunListesi : ContentPage
    {
        public DorreroUrunListesi(int id, string kategoriAdi)
        {
            InitializeComponent();
            CustomNavBarTitle.Text = kategoriAdi;
            // GetProducts is async void, so the constructor returns before the request finishes;
            // the list is filled in later and failures show up only as alerts inside it.
            GetProducts(id);
        }

        /// <summary>
        /// Product and ProductImage mirror the JSON fields this page reads, and their property
        /// names match the JSON keys so Json.NET can bind them without attributes.
        /// </summary>
        public class Product
        {
            public int id
            {
                get;
                set;
            }

            public string name
            {
                get;
                set;
            }

            public string description
            {
                get;
                set;
            }

            public string short_description
            {
                get;
                set;
            }

            public System.Collections.Generic.List<ProductImage> images
            {
                get;
                set;    // Product's collection of attached-images
            }
        }

        public class ProductImage
        {
            public int id
            {
                get;
                set;
            }

            public string name
            {
                get;
                set;
            }

            public string src
            {
                get;
                set;
            }
        }

        /// <summary>
        /// MyProduct is the shape bound to the list: the same text fields as Product, but the image
        /// collection is reduced to a single URL.
        /// </summary>
        public class MyProduct
        {
            public int id
            {
                get;
                set;
            }

            public string name
            {
                get;
                set;
            }

            public string description
            {
                get;
                set;
            }

            public string short_description
            {
                get;
                set;
            }

            public string product_picture
            {
                get;
                set; //first image of each product
            }
        }


        private async void GetProducts(int id)
        {
            // The indicator runs for the whole request and is stopped at the end, whether or not
            // an exception was caught.
            ind.IsRunning = true;

            try
            {
                var client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        Authorization = new AuthenticationHeaderValue("Basic","YOUR_BASE64_API_CREDENTIALS"),
                        Accept = { new MediaTypeWithQualityHeaderValue("application/json") }
                    }
                };
         
                // The body is read whatever the HTTP status; if it does not parse as a product
                // array, the deserializer throws and the catch shows the generic alert.
                var json = await (await client.GetAsync(App.ShopUrl + "/tr/wp-json/wc/v2/products?category=" + id)).Content.ReadAsStringAsync();
                var products = JsonConvert.DeserializeObject<System.Collections.Generic.List<Product>>(json);

                var myUrunler = new System.Collections.Generic.List<MyProduct>();
                foreach (var item in products)
                {
                    // Tags are stripped before the length check, so the cut below counts visible
                    // characters only.
                    item.short_description = ConvertMyTextToString(item.short_description);
                    // A 130-character text becomes its first 100 characters plus "...", 103 in
                    // all, while text of exactly 100 characters stays as is; products without
                    // images get a null picture.
                    myUrunler.Add(new MyProduct
                    {
                        id = item.id,
                        name = item.name,
                        description = item.description,
                        short_description = item.short_description.Length > 100 ? item.short_description.Substring(0, 100) + "..." : item.short_description,
                        product_picture = item.images != null && item.images.Count > 0 ? item.images[0].src : null
                    });
                }

                // An empty result leaves the list's BindingContext unchanged and shows an alert
                // instead.
                if (products.Count > 0)
                {
                    myfloatList.BindingContext = myUrunler;
                }
                else
                {
                    await DisplayAlert("Uyarı", "Sonuç bulunamadı.", "Ok");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Uyarı", "Bir sorunla karşılaşıldı.", "Ok");
            }

            ind.IsRunning = false;
        }


        private async void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            MyProduct selectedProduct = e.Item as MyProduct;

            // The detail page receives only the id, not the MyProduct, and it is pushed modally.
            await Navigation.PushModalAsync(new DorreroUrunDetay(selectedProduct.id));
        }

        private string ConvertMyTextToString(string myText)
        {
            // Removes anything from "<" to the next ">". Entities such as &amp; are left as they
            // are.
            Regex rgx = new Regex("<[^>]+>", RegexOptions.IgnoreCase);

            return rgx.Replace(myText, "");
        }

        void BackButton_Tapped(System.Object sender, System.EventArgs e)
        {
            // The returned task is not awaited, so the handler returns before the pop completes.
            Navigation.PopModalAsync();
        }
    }
}
