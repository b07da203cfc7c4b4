/*
 * Fetches a list of positions for one firm id from a web service and shows it in a list, then
 * opens a detail page when a row is tapped. The constructor starts the fetch. When the JSON
 * arrives, each record is copied with shortened title and description fields, and the copies
 * become the list's item source. Tapping a row passes that item's full Id, IsAdi and IsTanimi to
 * JobDetail, and the back button pops the modal page.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobsPage : ContentPage
    {
        public JobsPage()
        {
            InitializeComponent();
            AcikPozisyonGetir(13);

        }

        /// <summary>
        /// Async void, so the constructor does not wait for it.
        /// </summary>
        public async void AcikPozisyonGetir(int firmaId)
        {

            HttpClient client = new HttpClient();

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", "YOUR_BASIC_AUTH_CREDENTIALS");
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            string acikPozisyonlarResult;
            try
            {
                // Any exception from the request or from reading the body ends the method here,
                // but the HTTP status code is not checked, so a non-success response body still
                // reaches the deserializer.
                HttpResponseMessage acikPozisyonlarResponse = await client.GetAsync($"https://api.example/Api/MidalinApi/PozisyonlariGetir?_firmaId={firmaId}");
                acikPozisyonlarResult = await acikPozisyonlarResponse.Content.ReadAsStringAsync();
            }
            catch (Exception)
            {
                // Offline or unreachable service: leave the list empty.
                return;
            }
            List<AcikPozisyonlar> acikPozisyonlar = JsonConvert.DeserializeObject<List<AcikPozisyonlar>>(acikPozisyonlarResult);
            List<AcikPozisyonlar> shortened = new List<AcikPozisyonlar>();
            // For example, a 30-character IsAdi becomes its first 25 characters plus "..." (28 in
            // all), while a 40-character IsTanimi is kept whole because only lengths above 40 are
            // cut.
            for (int i = 0; i < acikPozisyonlar.Count; i++)
            {
                shortened.Add(new AcikPozisyonlar
                {
                    IsAdiKisa = acikPozisyonlar[i].IsAdi.Length>25? acikPozisyonlar[i].IsAdi.Substring(0,25)+"...": acikPozisyonlar[i].IsAdi,
                    IsTanimiKisa = acikPozisyonlar[i].IsTanimi.Length > 40 ? acikPozisyonlar[i].IsTanimi.Substring(0,40)+"..." : acikPozisyonlar[i].IsTanimi,
                    Id = acikPozisyonlar[i].Id,
                    IsAdi = acikPozisyonlar[i].IsAdi,
                    IsTanimi = acikPozisyonlar[i].IsTanimi,
                });
            }

            myList.ItemsSource = shortened;
        }

        public class AcikPozisyonlar
        {
            public int Id { get; set; }
            public string IsAdi { get; set; }
            public string IsTanimi { get; set; }

            /// <summary>
            /// Display-only copies filled in AcikPozisyonGetir, while the full texts stay in IsAdi
            /// and IsTanimi for the detail page.
            /// </summary>
            public string IsAdiKisa { get; set; }

            public string IsTanimiKisa { get; set; }

            public int FirmaId { get; set; }
        }

        private void myList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var myitem = e.Item as AcikPozisyonlar;
            // Pushed modally, matching the PopModalAsync used by the back button.
            Navigation.PushModalAsync(new JobDetail(myitem.Id, myitem.IsAdi, myitem.IsTanimi));
        }

        private void ClickedBackButton(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}
