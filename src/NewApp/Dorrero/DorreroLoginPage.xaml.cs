/*
 * Signs a user in against the store site's JSON login endpoint and stores the returned email in
 * the local SQLite database. ClickLogin checks that both fields are filled, then calls Login,
 * which sends the credentials and deserializes the reply into DorreroUser. On a "0" status it
 * passes the email to AddUser, which saves it and replaces the app's root page. Any other outcome
 * leaves this page open with an alert.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NewApp.ConnectionHelper;
using NewApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.Dorrero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroLoginPage : ContentPage
    {
        public DorreroLoginPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only when AddUserIfNotExist returns a count above zero does it confirm and swap the root
        /// page to DorreroMasterMain; a zero count ends silently on this page. It catches its own
        /// exceptions because, as an async void method, its failures would not reach ClickLogin's
        /// try block.
        /// </summary>
        async void AddUser(UserList user)
        {
            try
            {
                SQLiteManager manager = new SQLiteManager();
                int count = manager.AddUserIfNotExist(user);

                if (count > 0)
                {
                    await DisplayAlert("Başarılı", "Giriş yapıldı", "Ok");
                    Application.Current.MainPage = new DorreroMasterMain();
                }
            }
            catch (Exception)
            {
                await DisplayAlert("Başarısız", "Bir sorunla karşılaşıldı.", "Ok");
            }
        }

        async void ClickLogin(object sender, EventArgs e)
        {
            // Each branch below stops the indicator before showing its alert.
            ind.IsRunning = true;
            if (string.IsNullOrEmpty(txtKullaniciAdi.Text) || string.IsNullOrEmpty(txtSifre.Text))
            {
                ind.IsRunning = false;
                await DisplayAlert("Uyarı!", "Lütfen Boş Alanları doldurunuz", "OK");
            }
            else
            {
                try
                {
                    var response = await Login(txtKullaniciAdi.Text, txtSifre.Text);
                    // A status of "0" counts as success; any other status string is shown to the
                    // user as the error text.
                    if (response.status == "0")
                    {
                        ind.IsRunning = false;
                        // Only the email from the response is copied into the stored record.
                        UserList userlist = new UserList();
                        userlist.Email = response.email;
                        AddUser(userlist);
                    }
                    else
                    {
                        ind.IsRunning = false;
                        await DisplayAlert("Hata!", response.status.ToString(), "Ok");
                    }
                }
                catch (Exception)
                {
                    ind.IsRunning = false;
                    await DisplayAlert("Uyarı!", "Bir Hata Meydana Geldi", "Ok");
                }
            }


        }

        /// <summary>
        /// Null inputs become empty strings before escaping, and the body is deserialized without
        /// checking the HTTP status code.
        /// </summary>
        public async Task<DorreroUser> Login(string username, string password)
        {
            var httpClient = new HttpClient();
            var response = await httpClient.GetAsync(App.StoreSiteUrl + "/tr/wp-json/json-user/giris?username=" + Uri.EscapeDataString(username ?? "") + "&password=" + Uri.EscapeDataString(password ?? ""));
            var veriler = response.Content.ReadAsStringAsync().Result;

            return JsonConvert.DeserializeObject<DorreroUser>(veriler);
        }

        /// <summary>
        /// Property names match the keys of the login endpoint's JSON reply.
        /// </summary>
        public class DorreroUser
        {
            public int id { get; set; }
            public string email { get; set; }
            public string status { get; set; }
        }





        /// <summary>
        /// Closing relies on this page having been pushed modally.
        /// </summary>
        void Tapped_ExitButton(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// Registration opens as a further modal page on top of this one.
        /// </summary>
        void Tapped_Register(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new DorreroRegisterPage());
        }
    }
}
