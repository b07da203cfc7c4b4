/*
 * Loads one product by id from the shop's WooCommerce REST API and shows its name, plain-text
 * short description and up to three images. The constructor hides the content and starts
 * GetMyProduct, which calls GetProduct for the JSON and fills the page. The content is shown only
 * after every step succeeds, and any failure shows an alert instead. The tap handlers then show a
 * chosen thumbnail as the main image and highlight its box, and the back button closes the modal
 * page.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Text.RegularExpressions;

namespace NewApp.Dorrero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroUrunDetay : ContentPage
    {
        /// <summary>
        /// Target for the product JSON; Json.NET matches property names case-insensitively by
        /// default, so Images receives the "images" array.
        /// </summary>
        public class Product
        {
            public int id { get; set; }
            public string name { get; set; }
            public string description { get; set; }
            public string short_description { get; set; }
            public List<ProductImage> Images { get; set; }
        }

        public class ProductImage
        {
            public int id { get; set; }
            public string name { get; set; }
            public string src { get; set; }
        }

        int _id;
        public DorreroUrunDetay(int id)
        {
            InitializeComponent();
            // Stays hidden if loading fails, so a half-filled page is never shown.
            ContainerScroll.IsVisible = false;
            _id = id;
            // Async void, so the constructor returns before loading finishes.
            GetMyProduct();
        }
        async void GetMyProduct()
        {
            ind.IsRunning = true;
            try
            {
                var product = await GetProduct(_id);
                // A null short_description makes Regex.Replace throw, which ends in the alert
                // below.
                product.short_description = ConvertMyTextToString(product.short_description);
                // Only the first three image URLs are kept. With one image, imageList[1] and
                // imageList[2] stay null and those thumbnails stay empty.
                string[] imageList = new string[3];                 
                for (int i = 0; i < product.Images.Count && i < imageList.Length; i++)
                {
                    imageList[i] = product.Images[i].src;
                }
                main_image.Source = imageList[0];
                lst_image1.Source = imageList[0];
                lst_image2.Source = imageList[1];
                lst_image3.Source = imageList[2];
                lblName.Text = product.name;
                lblDescription.Text = product.short_description;
                ContainerScroll.IsVisible = true;
            }
            catch (Exception)
            {
                // Also covers a null product or null Images list, which throw here. The indicator
                // is stopped on both paths.
                await DisplayAlert("Uyarı", "Bir sorunla karşılaşıldı.", "Ok");
            }
            ind.IsRunning = false;
        }

        public async Task<Product> GetProduct(int id)
        {
            var httpClient = new HttpClient();

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
                "Basic", 
                "YOUR_BASE64_CREDENTIALS"
            );

            // A null result from deserialization reaches the caller as a null product.
            var response = await httpClient.GetAsync(App.ShopUrl + "/tr/wp-json/wc/v2/products/" + id);
            var content = response.Content.ReadAsStringAsync().Result;
            return JsonConvert.DeserializeObject<Product>(content);
        }

        private string ConvertMyTextToString(string myText)
        {
            // Removes anything between < and >, so tags go but entities such as &amp; stay as
            // text.
            Regex regex = new Regex(@"<[^>]+>", RegexOptions.IgnoreCase);
            // For example, "<p>Hi &amp; bye</p>" becomes "Hi &amp; bye".
            return regex.Replace(myText, "");
        }

        private void BackButton_Tapped(object sender, EventArgs e)
        {
            // Works only if this page was pushed modally.
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// Colors only this thumbnail's box and sets the other two to white. The other two handlers
        /// follow the same pattern for their own index.
        /// </summary>
        private void Tapped_Image1(object sender, EventArgs e)
        {
            main_image.Source = lst_image1.Source;
            box1.BackgroundColor = Color.FromHex("#f7473d");
            box2.BackgroundColor = Color.White;
            box3.BackgroundColor = Color.White;
        }

        private void Tapped_Image2(object sender, EventArgs e)
        {
            main_image.Source = lst_image2.Source;
            box1.BackgroundColor = Color.White;
            box2.BackgroundColor = Color.FromHex("#f7473d");
            box3.BackgroundColor = Color.White;
        }

        private void Tapped_Image3(object sender, EventArgs e)
        {
            main_image.Source = lst_image3.Source;
            box1.BackgroundColor = Color.White;
            box2.BackgroundColor = Color.White;
            box3.BackgroundColor = Color.FromHex("#f7473d");
        }
    }
}
