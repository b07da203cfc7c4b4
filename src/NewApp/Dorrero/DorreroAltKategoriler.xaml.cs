/*
 * Loads the direct child categories of a parent category id from the shop's REST API and lists
 * them on a modal page. The load starts from the constructor and shows a spinner while it runs. An
 * empty result or any failure ends in an alert. Tapping a category opens a product list page for
 * it, and the back button closes this page.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.Dorrero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroAltKategoriler : ContentPage
    {
        public class Category
        {
            public int id { get; set; }
            public string Name { get; set; }
        }

        public DorreroAltKategoriler(int id, string customNavBarTitle)
        {
            InitializeComponent();
            CustomNavBarTitle.Text = customNavBarTitle;
            // GetAllCategories is async void, so the constructor returns before the request
            // finishes, and the list fills in later.
            GetAllCategories(id);
        }

        private async void GetAllCategories(int id)
        {
            // The spinner stops at the end of the method in every case, because the catch handles
            // all exceptions.
            ind.IsRunning = true;
            try
            {
                var _client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        Authorization = new AuthenticationHeaderValue("Basic", "YOUR_API_CREDENTIALS"),
                        Accept = {new MediaTypeWithQualityHeaderValue("application/json") }
                    }
                };
                var response = await _client.GetAsync(App.ShopUrl + "/tr/wp-json/wc/v2/products/categories?parent="+id);
                // A body that is not a JSON array throws here, and a literal null body leaves
                // categories null so Count throws; both end in the catch alert.
                var categories = JsonConvert.DeserializeObject<List<Category>>(await response.Content.ReadAsStringAsync());

                // An empty array shows the alert and leaves the list's ItemsSource unset.
                if (categories.Count <= 0)
                {
                    await DisplayAlert("Uyarı", "Sonuç bulunamadı.", "Ok");
                }
                else
                {
                    lstUrunler.ItemsSource = categories;
                }
                
            }
            catch (Exception)
            {
                await DisplayAlert("Uyarı", "Bir sorunla karşılaşıldı.", "Ok");
            }
            ind.IsRunning = false;
        }

        void tappedBackButton(object sender, EventArgs args)
        {
            Navigation.PopModalAsync();
        }

        void myList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped items are the Category objects given as ItemsSource on success.
            var category = e.Item as Category;
            // The category's id and Name become the next page's query key and title.
            Navigation.PushModalAsync(new DorreroUrunListesi(category.id,category.Name));
        }
    }
}
