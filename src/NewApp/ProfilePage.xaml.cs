/*
 * Shows the stored user's profile image and name, and lets the user log out by deleting that
 * stored user record. Each method opens its own SQLiteManager and reads the first stored user.
 * Logout first checks that a user exists, then reads it again, deletes it by its Id, and on
 * success replaces the app's main page. A back handler closes this page as a modal.
 */
using NewApp.ConnectionHelper;
using NewApp.Models;
using NewApp.SELDERA;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        public ProfilePage()
        {
            InitializeComponent();
            // If no user is stored, the image and label keep whatever the XAML sets.
            UserList user = GetFirstUser();
            if (user != null)
            {
                // The stored ResimUrl is appended to a fixed server base, so it must be a relative
                // path.
                imgProfile.Source = "http://192.168.2.72/" + user.ResimUrl;
                lblProfile.Text = user.UserName;
            }


        }

        private void OnClickCikis(object sender, EventArgs e)
        {
            RemoveUser();
        }

        void ClickedBackButton(object sender, EventArgs args)
        { 
            // This only works if the page was shown modally, and the returned task is not awaited.
            Navigation.PopModalAsync();  
        }
        public UserList GetFirstUser()
        {
            SQLiteManager db = new SQLiteManager();
            UserList user = new UserList();
            var _user = db.GetFirstUser();
            if (_user != null)
            {
                return _user;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Returns true when at least one stored user row exists.
        /// </summary>
        public bool _CheckUser()
        {
            SQLiteManager db = new SQLiteManager();
            UserList user = new UserList();
            var _user = db.GetFirstUser();
            if (_user != null)
                return true;
            else
                return false;
        }
        async void RemoveUser()
        {
            if (_CheckUser())
            {
                SQLiteManager db = new SQLiteManager();
                UserList user = new UserList();
                var _user = db.GetFirstUser();
                int id = _user.Id;
                var _deleteStatu = db.DeleteUser(id);
                // A DeleteUser result above zero counts as success.
                if (_deleteStatu > 0)
                {
                    await DisplayAlert("Başarılı", "Çıkış Yapıldı", "Ok");
                    // Replacing MainPage discards the current navigation, including this page.
                    Application.Current.MainPage = new MasterMainPage();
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
    }
}
