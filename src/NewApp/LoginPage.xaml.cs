/*
 * Handles sign-in and sign-out on a page. A login click checks that both text fields are filled,
 * posts them as JSON with a Basic authorization header to a remote login endpoint, and reads back
 * a response object whose succ flag picks the branch. On success, the returned name, image URL and
 * email are saved through SQLiteManager, but only when no local user exists yet. The app's main
 * page is replaced only once that save reports a positive result. Each helper creates its own
 * SQLiteManager and treats a non-null GetFirstUser result as "a user is stored"; logout deletes
 * that record by its Id.
 */
using NewApp.ConnectionHelper;
using NewApp.Models;
using NewApp.SELDERA;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
        }
        private async void ClickLogin(object sender, EventArgs e)
        {
            // The indicator is switched on before validation, so every branch below must switch it
            // off itself before showing its alert.
            ind.IsRunning = true;
            // Null and empty text both count as missing; text made only of spaces passes this
            // check.
            if (string.IsNullOrEmpty(txtKullaniciAdi.Text) || string.IsNullOrEmpty(txtSifre.Text))
            {
                ind.IsRunning = false;
                await DisplayAlert("Uyarı!", "Lütfen Boş Alanları doldurunuz", "OK");
            }
            else
            {
                try
                {
                    // A network failure or an unreadable body throws into the catch below, and so
                    // does a body that deserializes to null, because response.succ is then read on
                    // null.
                    MobilKullaniciResponseDto response = await Login(txtKullaniciAdi.Text, txtSifre.Text);
                    if (response.succ)
                    {
                        string email = response.Email;
                        string resimUrl = response.ResimUrl;
                        ind.IsRunning = false;
                        await DisplayAlert("Giriş Yapıldı! Email:", email, "Ok");
                        // CreateUser is async void and is not awaited, so its database work and
                        // alerts run after this handler moves on, outside this try block.
                        CreateUser(response.KullaniciAdi, response.ResimUrl, response.Email);
                    }
                    else
                    {
                        ind.IsRunning = false;
                        await DisplayAlert("Hata!", response.succ.ToString(), "Ok");
                    }
                }
                catch (Exception)
                {
                    ind.IsRunning = false;
                    await DisplayAlert("Uyarı!", "Bir Hata Meydana Geldi", "Ok");
                }
            }
        }
        private void ClickLogout(object sender, EventArgs e)
        {
            RemoveUser();
        }

        private void ClickedBack(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
        /// <summary>
        /// Only the name, password and FirmaId are set on the request object; every other property
        /// is serialized with its default value. The HTTP status code is never checked, so success
        /// is decided only by the succ field in whatever body comes back.
        /// </summary>
        public async Task<MobilKullaniciResponseDto> Login(string _kullaniciAdi, string _parola)
        {

            using (HttpClient client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", "BASIC_AUTH_CREDENTIALS_PLACEHOLDER");
                MobilKullanicilar item = new MobilKullanicilar()
                {
                    KullaniciAdi = _kullaniciAdi,
                    Parola = _parola,
                    FirmaId = 13,
                };
                HttpContent content = new StringContent(JsonConvert.SerializeObject(item));
                // StringContent defaults to text/plain, so the content type is replaced before
                // posting.
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var response = await client.PostAsync("https://api.service.example/Api/MobileApi/Login", content);
                var responseString = response.Content.ReadAsStringAsync().Result;
                return JsonConvert.DeserializeObject<MobilKullaniciResponseDto>(responseString);
            }
        }

        /// <summary>
        /// Inserts a record only when _CheckUser finds none. If InsertIfNotExist returns zero or
        /// less, no alert is shown and the page stays as it is.
        /// </summary>
        private async void CreateUser(string _kullaniciAdi, string _resimUrl, string _email)
        {
            if (!_CheckUser())
            {
                SQLiteManager sQLite = new SQLiteManager();
                var item = new UserList();
                item.UserName = _kullaniciAdi;
                item.ResimUrl = _resimUrl;
                item.Email = _email;
                var result = sQLite.InsertIfNotExist(item);
                if (result > 0)
                {
                    await DisplayAlert("Başarılı", "Kayıt Eklendi", "Ok");
                    Application.Current.MainPage = new MasterMainPage();
                }
            }
            else
            {
                await DisplayAlert("Başarısız", "Zaten Bir Kayıt Bulunmakta", "Ok");
            }
        }
        /// <summary>
        /// Shows the stored user's name when a record exists, otherwise a not-logged-in alert; the
        /// alerts are not awaited.
        /// </summary>
        private void CheckUser()
        {
            if (_CheckUser())
            {
                string userName = GetFirstUser();
                DisplayAlert("Uyarı", $"Giriş Yapan {userName}", "Ok");
            }
            else
            {
                DisplayAlert("Uyarı", "Giriş Yapılmamış!", "Ok");
            }
        }
        /// <summary>
        /// Presence is decided only by whether SQLiteManager.GetFirstUser returns non-null.
        /// </summary>
        public bool _CheckUser()
        {
            SQLiteManager sQLite = new SQLiteManager();
            var item = new UserList();
            var response = sQLite.GetFirstUser();
            if (response != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the UserName of the first stored record, or null when there is none.
        /// </summary>
        public string GetFirstUser()
        {
            SQLiteManager sQLite = new SQLiteManager();
            var item = new UserList();
            var response = sQLite.GetFirstUser();
            if (response != null)
            {
                return response.UserName;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Presence is checked first, then GetFirstUser is read again to get the Id. A positive
        /// count from DeleteUser is reported as a successful deletion; zero or less is reported as
        /// a failure.
        /// </summary>
        private async void RemoveUser()
        {
            if (_CheckUser())
            {
                SQLiteManager sQLite = new SQLiteManager();
                var item = new UserList();
                var id = sQLite.GetFirstUser().Id;
                var response = sQLite.DeleteUser(id);
                if (response > 0)
                {
                    await DisplayAlert("Başarılı", "Kayıt Silindi", "Ok");
                }
                else
                {
                    await DisplayAlert("Başarısız", "Sorunla Karşılaşıldı", "Ok");
                }
            }
            else
            {
                await DisplayAlert("Başarısız", " Kayıt Yok", "Ok");
            }
        }
        public class DorreroUser
        {
            public int id { get; set; }
            public string email { get; set; }
            public string status { get; set; }
        }
        /// <summary>
        /// Newtonsoft matches JSON keys to these properties without regard to case. A body that
        /// lacks succ leaves it false, which sends ClickLogin to its error branch.
        /// </summary>
        public class MobilKullaniciResponseDto
        {
            public int Id { get; set; }
            public string KullaniciAdi { get; set; }
            public string ResimUrl { get; set; }
            public string Email { get; set; }
            public int? Yonetici { get; set; }
            public bool succ { get; set; }
        }

        /// <summary>
        /// Request body for Login; in the code shown, only KullaniciAdi, Parola and FirmaId are
        /// filled.
        /// </summary>
        public class MobilKullanicilar
        {
            public int Id { get; set; }
            public string KullaniciAdi { get; set; }
            public string Parola { get; set; }
            public string ResimUrl { get; set; }
            public int? FirmaId { get; set; }
            public int? FacebookId { get; set; }
            public int? GoogleId { get; set; }
            public string Ad { get; set; }
            public string Soyad { get; set; }
            public string Email { get; set; }
            public int? Yonetici { get; set; }
            public string FBToken { get; set; }
            public string GGToken { get; set; }
        }
    }
}
