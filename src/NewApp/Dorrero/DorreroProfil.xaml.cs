/*
 * Shows a profile page for the given email and handles its taps: navigation, a placeholder alert,
 * or removing the stored user through SQLiteManager and then replacing the app's root page.
 */
using NewApp.ConnectionHelper;
using NewApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.Dorrero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroProfil : ContentPage
    {
        public DorreroProfil(string email)
        {
            InitializeComponent();
            // This must come after InitializeComponent, which creates lblEmail from the XAML.
            lblEmail.Text = email;
        }
        private void BackButton_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PopModalAsync();
        }
        private void RemoveUser_Tapped(object sender, System.EventArgs e)
        {
            RemoveUser();
        }
        private void Bildirimler_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PushModalAsync(new DorreroBildirim());
        }
        private void Sepet_Tapped(object sender, System.EventArgs e)
        {
            DisplayAlert("Uyarı", "Henüz bu özellik aktif değil.", "Tamam");
        }
        private async void RemoveUser()
        {
            try
            {
                SQLiteManager manager = new SQLiteManager();
                UserList user = new UserList();
                int result = manager.RemoveUser();

                // Any count above zero counts as success; zero or a negative count shows the
                // failure alert instead.
                if (result > 0)
                {
                    await DisplayAlert("Başarılı", "Çıkış Yapıldı.", "Ok");
                    // The alert is awaited first so it is seen before the root page, and this page
                    // with it, is replaced.
                    Application.Current.MainPage = new DorreroMasterMain();
                }
                else
                {
                    await DisplayAlert("Başarısız", "Sorunla Karşılaşıldı", "Ok");
                }
            }
            catch (System.Exception)
            {
                await DisplayAlert("Başarısız", "Sorunla Karşılaşıldı", "Ok");
            }
        }
    }
}
