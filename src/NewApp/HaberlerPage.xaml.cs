/*
 * Loads a firm's news list when the page is built and lets the user like or unlike an item by
 * tapping its image. The constructor starts HaberGetir, which fetches the news for firm 13 as seen
 * by user 56. It copies each item with an absolute image URL and an opacity in Begendim, then
 * binds the list to myfloatList. Like reads the tapped item's id, posts it through Begen, and sets
 * the image opacity from the reply code. Both paths use 1 for liked and 0.3 for not liked, so a
 * tap gives the same look a reload would.
 */
using System;

using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HaberlerPage : ContentPage
    {
        /// <summary>
        /// HaberGetir is async void, so the constructor returns before the data arrives; the list
        /// is bound later, when the request finishes.
        /// </summary>
        public HaberlerPage()
        {
            InitializeComponent();
            HaberGetir(13);
          
        }

        public class ResimLer {
            public int ResimId { get; set; }
            public int ResimKategoriId { get; set; }
            public string ResimAdi { get; set; }
            public string ResimUrl { get; set; }
        }

        /// <summary>
        /// Begendim is filled in by HaberGetir as an opacity value, either 1 or 0.3, rather than as
        /// a true/false flag.
        /// </summary>
        public class NewHaberDto
        {
            public int Id { get; set; }
            public string Baslik { get; set; }
            public string Aciklama { get; set; }
            public string Resim { get; set; }
            public int? FirmaId { get; set; }

            public int begenenSayisi { get; set; }
            public List<BegenenlerDto> begenenler { get; set; }
            public float Begendim { get; set; }
            
        }
        /// <summary>
        /// Serves both as an entry in a news item's liker list and as the POST body in Begen, where
        /// only KullaniciId and HaberId are set and Id stays 0.
        /// </summary>
        public class BegenenlerDto {
            public int Id { get; set; }
            public int KullaniciId { get; set; }
            public int HaberId { get; set; }
        }

        /// <summary>
        /// Like treats succ "1" as liked, "0" as unliked and "2" as an error.
        /// </summary>
        public class BegenenResponse {
            public string succ { get; set; }
        }

        /// <summary>
        /// Awaits HaberleriGetir and discards its result, so the page does not change.
        /// </summary>
        public async void GTR() {
           await HaberleriGetir(13);
        }

        /// <summary>
        /// Expects sender to be an Image whose first gesture recognizer is a TapGestureRecognizer
        /// carrying the news id; any other setup throws here.
        /// </summary>
        async void Like(object sender, EventArgs e) { 
        
        
            var imageClicked = (Image)sender;
            // A CommandParameter of 42 becomes "42" and then the integer 42.
            var haberId = int.Parse(((TapGestureRecognizer)imageClicked.GestureRecognizers[0]).CommandParameter.ToString());

           // User id 56 matches the one HaberGetir checks, so the tapped state agrees with the
           // loaded state.
           var response= await Begen(56,haberId);
            if (response == null)
            {
                await DisplayAlert("Başarısız", "Hata Oluştu", "OK");
                return;
            }
            // A succ value other than "0", "1" or "2" shows no alert and leaves the opacity
            // unchanged.
            if (response.succ == "1")
            {
                await DisplayAlert("Başarılı", "Haberi Beğendiniz", "OK");
                imageClicked.Opacity = 1;

            }
            if (response.succ == "0") {
                await DisplayAlert("Başarılı", "Beğenmekten Vazgeçtiniz", "OK");
                imageClicked.Opacity = 0.3;
            }
            if (response.succ == "2") {
                await DisplayAlert("Başarısız", "Hata Oluştu", "OK");
            }
        
        
        
        
        
        }

        /// <summary>
        /// The status code is not inspected; whatever body comes back is parsed, and the body is
        /// read by blocking on Result.
        /// </summary>
        public async Task<BegenenResponse> Begen(int _kullaniciId, int _haberId) {

           
            var begen = new BegenenlerDto()
            {
                KullaniciId = _kullaniciId,
                HaberId = _haberId

            };
            
            var client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", "BASIC_AUTH_CREDENTIALS");
      
        // The JSON media type is set separately, replacing the plain-text type that StringContent
        // sets by default.
        HttpContent content = new StringContent(JsonConvert.SerializeObject(begen));
        content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
        var response = await client.PostAsync("https://192.168.2.72/Api/MidalinApi/Begen", content);
        return JsonConvert.DeserializeObject<BegenenResponse>(response.Content.ReadAsStringAsync().Result);
       

        
        }
        /// <summary>
        /// Reads the reply as a single NewHaberDto rather than a list.
        /// </summary>
        public async Task<NewHaberDto> HaberleriGetir(int firmaId)
        {
            var httpClient = new HttpClient()
            {
                DefaultRequestHeaders =
            {
                Authorization =
                    new AuthenticationHeaderValue("Basic",
                        "BASIC_AUTH_CREDENTIALS"),
                Accept = {
                    new MediaTypeWithQualityHeaderValue("application/json")

                }
            }
            };

            var response = await httpClient.GetAsync("https://192.168.2.72/Api/MidalinApi/GetAllHaberler/" + firmaId);

            var result = await response.Content.ReadAsStringAsync();

            return JsonConvert.DeserializeObject<NewHaberDto>(result);
        }
        public async void  HaberGetir(int firmaId)
        {
            var httpClient = new HttpClient()
            {
                DefaultRequestHeaders =
                {
                    Authorization =
                        new AuthenticationHeaderValue("Basic",
                            "BASIC_AUTH_CREDENTIALS"),
                    Accept = {
                        new MediaTypeWithQualityHeaderValue("application/json")

                    }
                }
            };

            // Any exception from the request, the parse or the loop below is caught and ignored,
            // which leaves the list unbound.
            try
            {
            var response = await httpClient.GetAsync("https://192.168.2.72/Api/MidalinApi/HaberleriGetir?_firmaId=" + firmaId+"&_kullaniciId="+56);

            var result = await response.Content.ReadAsStringAsync();

            List<NewHaberDto> haberler = JsonConvert.DeserializeObject<List<NewHaberDto>>(result);
            List<NewHaberDto> newresponse = new List<NewHaberDto>();
            for (int i = 0; i < haberler.Count; i++)
            {
                // If user 56 appears in begenenler, the value is 1 (full opacity); otherwise it is
                // 0.3. A null begenenler throws here and ends up in the catch.
                float isLiked = haberler[i].begenenler.Exists(x => x.KullaniciId == 56) ? 1 : 0.3f;
                // Resim gets a fixed host prefix, so a relative path from the server becomes an
                // absolute image URL.
                newresponse.Add(new NewHaberDto()
                {
                    Baslik = haberler[i].Baslik,
                    Aciklama=haberler[i].Aciklama,
                    Id=haberler[i].Id,
                    begenenler = haberler[i].begenenler,
                    begenenSayisi = haberler[i].begenenSayisi,
                    FirmaId = haberler[i].FirmaId,
                    Resim = "http://192.168.1.103" + haberler[i].Resim,
                    Begendim = isLiked
                }) ;
            }
          
           
           this.myfloatList.BindingContext = newresponse;
            }
            catch (Exception)
            {
            }
        }
      

        void ItemTapped(object sender, ItemTappedEventArgs e)
        {



        }
    }
}
