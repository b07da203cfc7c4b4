/*
 * Loads a firm's news items from a web API and shows them in the page's list view. The constructor
 * starts HaberGetir, which sends a GET request with Basic authorization and a JSON Accept header.
 * It deserializes the reply into NewHaberDto records, turns each image path into an absolute URL
 * and binds the result to myList. Any exception leaves the list bound to an empty collection.
 * HaberleriGetir, awaited by GTR, fetches from another host and returns the body as one
 * NewHaberDto.
 */
namespace NewApp.Dorrero
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroHaberler : ContentPage
    {
        public class ResimLer
        {
            public int ResimId { get; set; }
            public int ResimKategoriId { get; set; }
            public string ResimAdi { get; set; }
            public string ResimUrl { get; set; }
        }
        /// <summary>
        /// Json.NET fills this by property name, and it is also the item type bound to myList.
        /// Resim arrives as a server-relative path and becomes an absolute URL in HaberGetir.
        /// </summary>
        public class NewHaberDto
        {
            public int Id { get; set; }
            public string Baslik { get; set; }
            public string Aciklama { get; set; }
            public string Resim { get; set; }
            /// <summary>
            /// Nullable so that a JSON null here deserializes instead of failing the whole list.
            /// </summary>
            public Nullable<int> FirmaId { get; set; }
            public int begenenSayisi { get; set; }
            public List<BegenenlerDto> begenenler { get; set; }
        }
        /// <summary>
        /// One like record, tying a user to a news item through HaberId.
        /// </summary>
        public class BegenenlerDto
        {
            public int Id { get; set; }
            public int KullaniciId { get; set; }
            public int HaberId { get; set; }
        }
        public DorreroHaberler ()
		{
            InitializeComponent ();
            // HaberGetir is async void, so the constructor returns before any data arrives and the
            // list fills in later.
            HaberGetir(13);
		}
        public async void GTR()
        {
            await HaberleriGetir(13);
        }
        /// <summary>
        /// The firm id is appended as the last path segment, so 13 requests .../GetAllHaberler/13.
        /// </summary>
        public async System.Threading.Tasks.Task<NewHaberDto> HaberleriGetir(int firmaId)
        {
            HttpClient client = new HttpClient()
            {
                DefaultRequestHeaders =
                {
                    //The 'Authorization' header value goes here
                    Authorization = new AuthenticationHeaderValue("Basic", "BASIC_AUTH_CREDENTIALS_PLACEHOLDER"),
                    // The 'Accept' header value goes here
                    Accept =
                    {
                        new MediaTypeWithQualityHeaderValue("application/json")
                    }
                }
            };
            //Bağlantıdan gelen verilerin alınması işlemi
            string Data = (await client.GetAsync("https://192.168.1.102/Api/AvgApi/GetAllHaberler/" + firmaId)).Content.ReadAsStringAsync().Result;
            return JsonConvert.DeserializeObject<NewHaberDto>(Data);
        }
        /// <summary>
        /// Callers cannot await or catch anything from this async void method, so every failure is
        /// handled inside it.
        /// </summary>
        public async void HaberGetir(int firmaId)
        {
            try
            {
            HttpClient client = new HttpClient()
            {
                DefaultRequestHeaders =
                {
                    //The 'Authorization' header value goes here
                    Authorization = new AuthenticationHeaderValue("Basic", "BASIC_AUTH_CREDENTIALS_PLACEHOLDER"),
                    // The 'Accept' header value goes here
                    Accept =
                    {
                        new MediaTypeWithQualityHeaderValue("application/json")
                    }
                }
            };
            //Bağlantıdan gelen verilerin alınması işlemi
            string Data = await (await client.GetAsync("https://192.168.2.72/Api/AvgApi/GetAllHaberler/" + firmaId)).Content.ReadAsStringAsync();
            // A body of JSON null gives a null list, so haber.Count throws and the catch shows an
            // empty list.
            List<NewHaberDto> haber = JsonConvert.DeserializeObject<List<NewHaberDto>>(Data);
            List<NewHaberDto> haberList = new List<NewHaberDto>();
            for (int i = 0; i < haber.Count; i++)
            {
                // Each field is copied into a new object so that only Resim changes. For example,
                // "/img/a.jpg" is prefixed with the server's base address.
                haberList.Add(new NewHaberDto
                {
                    Baslik = haber[i].Baslik,
                    Aciklama = haber[i].Aciklama,
                    Id = haber[i].Id,
                    begenenler = haber[i].begenenler,
                    begenenSayisi = haber[i].begenenSayisi,
                    FirmaId = haber[i].FirmaId,
                    Resim = "http://192.168.2.72" + haber[i].Resim,
                });
            }
            myList.ItemsSource = haberList;
            }
            catch (Exception)
            {
                // Network errors, non-JSON bodies and null bodies all end here with an empty list
                // instead of a crash.
                myList.ItemsSource = new List<NewHaberDto>();
            }
        }
        private void myList_ItemTapped(object sender, ItemTappedEventArgs e)
        {

        }
    }
}
