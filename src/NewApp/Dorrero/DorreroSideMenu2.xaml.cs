/*
 * Side menu page whose tap handlers open other pages modally; two entries show an alert instead.
 * The profile entry first calls CheckUser, which reads the first user from the local SQLite store
 * and saves that user's email in _email. If a user exists, the profile page gets that email;
 * otherwise the login page opens.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FreshMvvm;
using NewApp.ViewModels;
using NewApp.Models;
using NewApp.ConnectionHelper;

namespace NewApp.Dorrero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroSideMenu2 : ContentPage
    {
        /// <summary>
        /// Set only by CheckUser when a stored user exists, and read by Profile_Tapped straight
        /// after.
        /// </summary>
        string _email;
        public DorreroSideMenu2()
        {
            Title = "SideMenu2";
            InitializeComponent();
        }
        void Urunler_Tapped(object sender, EventArgs args)
        {
            Navigation.PushModalAsync(new DorreroKategoriler());
        }
        void Kurumsal_Tapped(object sender, EventArgs args)
        {
            Navigation.PushModalAsync(new DorreroHakkimizda());
        }
        void Profile_Tapped(object sender, EventArgs args)
        {
            // CheckUser must run before _email is read, because it fills _email as a side effect.
            if (CheckUser() == true)
            {
                Navigation.PushModalAsync(new DorreroProfil(_email));
            }
            else
                Navigation.PushModalAsync(new DorreroLoginPage());
        }
        void Referanslar_Tapped(object sender, EventArgs args)
        {
            Navigation.PushModalAsync(new DorreroReferanslar());
        }
        void Bayiler_Tapped(object sender, EventArgs args)
        {
            DisplayAlert("Uyarı", "Henüz İçerik Yok", "Tamam");
        }
        void Formlar_Tapped(object sender, EventArgs args)
        {
            DisplayAlert("Uyarı", "Henüz İçerik Yok", "Tamam");
        }
        void Videolar_Tapped(object sender, EventArgs args)
        {
            // The page model is resolved through FreshMvvm, and its page is wrapped in a
            // FreshNavigationContainer before being pushed.
            Navigation.PushModalAsync(new FreshMvvm.FreshNavigationContainer(FreshMvvm.FreshPageModelResolver.ResolvePageModel<NewApp.ViewModels.YouTubeChannelPageModel>()));
        }
        /// <summary>
        /// Returns true and caches Email when the first stored user is non-null; otherwise _email
        /// keeps its previous value.
        /// </summary>
        public bool CheckUser()
        {
            var db = new SQLiteManager();
            UserList _data = db.GetFirstUser();
            if (_data != null)
            {
                _email = _data.Email;
                return true;
            }
            else
                return false;
        }
    }
}
