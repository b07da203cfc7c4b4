/*
 * A menu page whose click handlers each push another page modally. The profile handler opens a
 * profile page when GetFirstUser returns a stored user, and a login page when it returns null.
 */
using NewApp.ConnectionHelper;
using NewApp.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.SELDERA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SELDERAMaster : ContentPage
    {
        /// <summary>
        /// Set only once in the constructor, so logging in or out later does not change it while
        /// this page instance is alive.
        /// </summary>
        private bool _loggedIn;
        public SELDERAMaster()
        {
            InitializeComponent();

            _loggedIn = _CheckUser();
        }
        private void ClickedProfil(object sender,EventArgs e)
        {
            if (_loggedIn == true)
            {
                // PushModalAsync is not awaited, so the handler returns before the navigation
                // finishes.
                Navigation.PushModalAsync(new ProfilePage());
            }
            else
            {
                Navigation.PushModalAsync(new LoginPage());
            }
            
        }
        private void ClickedIsIlanlari(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new JobsPage());
        }
        private void ClickedUrunAra(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new SELDERAUrunAra());
        }
        private void ClickedGenel(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new SELDERAGenel());
        }
        public bool _CheckUser()
        {
            NewApp.ConnectionHelper.SQLiteManager manager = new SQLiteManager();
            UserList user = new UserList();
            user = manager.GetFirstUser();
            // Any non-null user counts as logged in; no other field of the user is checked.
            if (user != null)
                return true;
            return false;
        }
    }
}
