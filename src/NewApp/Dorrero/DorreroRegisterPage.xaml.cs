/*
 * Sends the three entry fields' text as JSON to the shop's registration endpoint, shows the
 * returned status in an alert, then closes the modal page. Register_Clicked awaits Register, which
 * sets ind.IsRunning around the request and turns the reply into ResponseData. Any exception along
 * the way lands in the one catch, which shows a generic alert and leaves the page open.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.Dorrero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroRegisterPage : ContentPage
    {
        public DorreroRegisterPage()
        {
            InitializeComponent();
        }

        async void Register_Clicked(object sender, EventArgs e)
        {
            try
            {

                var response = await Register();

                // The status field becomes the alert title. If the body deserializes to null,
                // reading status throws and the generic alert shows instead.
                await DisplayAlert(response.status, "", "Tamam");
                await Navigation.PopModalAsync();
               

            }
            catch (Exception)
            {

                await DisplayAlert("Uyarı", "Bir hata meydana geldi", "Tamam");
            }

        }

        public class DorreroUser
        {
            public string username { get; set; }
            public string email { get; set; }
            public string password { get; set; }
        }
        public async Task<ResponseData> Register()
        {
            ind.IsRunning = true;

            try
            {
                var httpClient = new HttpClient();
                HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(new DorreroUser
                {
                    username = txtKullaniciAdi.Text,
                    email = txtEmail.Text,
                    password = txtSifre.Text
                }));
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                // The reply body is parsed whatever the HTTP status code.
                var response = await httpClient.PostAsync(App.ShopUrl + "/tr/wp-json/json-user/kayit", httpContent);

                var responseResult = response.Content.ReadAsStringAsync().Result;

                return JsonConvert.DeserializeObject<ResponseData>(responseResult);
            }
            finally
            {
                ind.IsRunning = false;
            }

        }


        public class ResponseData
        {
            public int id { get; set; }
            public string status { get; set; }
        }

        private void Tapped_ExitButton(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}
