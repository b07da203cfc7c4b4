/*
 * Collects applicant details from the page's input controls, posts them as JSON to a remote
 * application endpoint and shows the outcome in an alert. The constructor stores the position,
 * firm and user ids. Apply_Clicked passes them to Basvur, which combines them with the control
 * values and turns the reply into a GeneralReponse. A thrown exception, a null reply or a false
 * succ flag all lead to the failure alert.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyPage : ContentPage
    {
        /// <summary>
        /// Request body. Basvur fills only the name, phone, birth date, profession and the three
        /// ids, so every other property is sent with its default value.
        /// </summary>
        public class IsBasvurulari
        {
            public int Id { get; set; }
            public String AdSoyad { get; set; }
            public String Telefon { get; set; }
            public DateTime? DogumTarihi { get; set; }
            public String Cinsiyet { get; set; }
            public String Egitim { get; set; }
            public String YabanciDiller { get; set; }
            public String Referanslar { get; set; }
            public String Fotograf { get; set; }
            public int FirmaId { get; set; }
            public int KullaniciId { get; set; }
            public int AcikPozisyonId { get; set; }
            public String Meslek { get; set; }
        }
        /// <summary>
        /// Reply shape: succ picks the alert title and message becomes the alert text.
        /// </summary>
        public class GeneralReponse
        {
            public bool succ { get; set; }
            public String message { get; set; }
        }
        /// <summary>
        /// Set once by the constructor and read only when the apply button is clicked.
        /// </summary>
        int _pozisyonId;
        int _firmaId;
        int _kullaniciId;
        public ApplyPage(int pozisyonId, int firmaId, int kullaniciId)
        {
            InitializeComponent();
            _pozisyonId = pozisyonId;
            _firmaId = firmaId;
            _kullaniciId = kullaniciId;
         
        }
        private void ClickedBackButton(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        private async void Apply_Clicked(object sender, EventArgs e)
        {
            ApplyPage.GeneralReponse response;
            try
            {
                response = await Basvur(_pozisyonId,_firmaId,_kullaniciId);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Başvuru Yapılamadı", ex.Message, "Ok");
                return;
            }
            // Deserializing an empty or literal null body yields null, so the reply is checked
            // before succ is read.
            if (response != null && response.succ)
            {
                await DisplayAlert("Başvuru Yapıldı", response.message, "Ok");
            }
            else
            {
                // The null-conditional lets a missing reply still show the failure alert, with
                // empty text.
                await DisplayAlert("Başvuru Yapılamadı", response?.message ?? string.Empty, "Ok");
            }
        }
        public async Task<ApplyPage.GeneralReponse> Basvur(int pozisyonId, int firmaId, int kullaniciId)
        {
            HttpClient client = new HttpClient();
            System.Net.Http.Headers.AuthenticationHeaderValue authentication = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", "BASIC_CREDENTIALS_PLACEHOLDER");
            client.DefaultRequestHeaders.Authorization = authentication;
            IsBasvurulari basvuru = new ApplyPage.IsBasvurulari() { AdSoyad= txtAdSoyad.Text, Telefon= txtPhoneNumber.Text, DogumTarihi=dtDogumTarihi.Date, Meslek= txtMeslek.Text, AcikPozisyonId= pozisyonId,FirmaId=firmaId,KullaniciId=kullaniciId };
            HttpContent payload = new StringContent(JsonConvert.SerializeObject(basvuru));
            payload.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            // The body is read whatever the HTTP status, so an error response goes through the
            // same parsing. A body that is not valid JSON throws, and Apply_Clicked reports that
            // exception.
            HttpResponseMessage response = await client.PostAsync("https://192.168.2.72/Api/MidalinApi/Basvur", payload);
            return JsonConvert.DeserializeObject<ApplyPage.GeneralReponse>(response.Content.ReadAsStringAsync().Result);
           
        }
    }
}
