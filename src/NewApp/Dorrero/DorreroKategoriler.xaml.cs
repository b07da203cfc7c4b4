/*
 * Shows the shop's top-level product categories in a list and opens a new modal page when one is
 * tapped. The constructor starts the fetch without awaiting it. The fetch fills the list from the
 * shop's JSON response or shows an alert, and runs the activity indicator around the request.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.Dorrero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroKategoriler : ContentPage
    {
        public DorreroKategoriler()
        {
            InitializeComponent();
            // This is async void, so the page appears before the data arrives, and any exceptions
            // must be handled inside the method.
            GetAllCategories();
        }

        private async void GetAllCategories()
        {
            ind.IsRunning = true;
            try
            {
                // parent=0 limits the results to categories that have no parent.
                string url = App.ShopUrl + "/tr/wp-json/wc/v2/products/categories?parent=0";
                var httpClient = new HttpClient
                {
                    DefaultRequestHeaders =
                                    {
                                        Authorization =new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", "YOUR_BASE64_CREDENTIALS"),
                                        Accept = { new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json") }
                                    }
                };
                var response = await httpClient.GetAsync(url);
                var result = await response.Content.ReadAsStringAsync();
                // Json.NET matches JSON keys to these properties case-insensitively by default, so
                // "name" fills Name.
                var items = JsonConvert.DeserializeObject<List<Category>>(result);
                // An empty JSON array gives a count of zero and a warning instead of an empty
                // list.
                if (items.Count > 0)
                {
                    lstUrunler.ItemsSource = items;
                }
                else
                {
                    await DisplayAlert("Uyarı", "Sonuç bulunamadı.", "Ok");
                }
            }
            catch (Exception)
            {
                // A network error or an unparsable body ends up here with a generic warning.
                await DisplayAlert("Uyarı", "Bir sorunla karşılaşıldı.", "Ok");
            }
            // Runs after both success and a handled failure, so the spinner stops in either case.
            ind.IsRunning = false;
        }

        private void tappedBackButton(object sender, System.EventArgs args)
        {
            Navigation.PopModalAsync();
        }

        public class Category
        {
            public int id { get; set; }
            public string Name { get; set; }
        }

        private void myList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as Category;
            // Hands the tapped category's id and name to the next modal page.
            Navigation.PushModalAsync(new DorreroAltKategoriler(item.id, item.Name));
        }
    }
}
