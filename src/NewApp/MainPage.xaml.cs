/*
 * Lets the page keep one stored user through SQLiteManager, adding a user only when none is
 * present. The create, remove and check handlers each first call _CheckUser to see whether any
 * first user exists. They then insert the typed name, delete that first user by its Id, or show
 * its name, and report the outcome with DisplayAlert. Each method builds its own SQLiteManager, so
 * the handlers share no in-memory state.
 */
using System;
using NewApp.ConnectionHelper;
using NewApp.Models;
using Xamarin.Forms;

namespace NewApp
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Inserts only when no first user exists and the entry is non-empty; an id above zero from
        /// InsertIfNotExist counts as success and clears the entry, while anything else reports a
        /// problem.
        /// </summary>
        private void CreateUser(object sender, EventArgs e)
        {
            if (!_CheckUser())
            {
                if (!String.IsNullOrEmpty(txtUserName.Text))
                {
                    SQLiteManager sQLiteManager = new SQLiteManager();
                    UserList users = new UserList();
                    users.UserName = txtUserName.Text;
                    int id = sQLiteManager.InsertIfNotExist(users);
                    if (id > 0)
                    {
                        DisplayAlert("Başarılı", "Kayıt Eklendi", "Ok");
                        txtUserName.Text = "";
                    }
                    else
                    {
                        DisplayAlert("Başarısız", "Sorunla Karşılaşıldı", "Ok");
                    }
                }
                else
                {
                    DisplayAlert("Başarısız", "Lütfen Boş Alan Bırkmayınız", "Ok");
                }
            }
            else
            {
                DisplayAlert("Başarısız", "Zaten Bir Kayıt Bulunmakta", "Ok");

            }
        }

        private void RemoveUser(object sender, EventArgs e)
        {
            if (_CheckUser())
            {
                SQLiteManager sQLiteManager = new SQLiteManager();
                UserList users = new UserList();
                // The Id is read without a null check because _CheckUser has just returned true;
                // it picks the row DeleteUser removes, and an affected-row count above zero counts
                // as success.
                int id = sQLiteManager.GetFirstUser().Id;
                int _effectedRow = sQLiteManager.DeleteUser(id);

                if (_effectedRow > 0)
                {
                    DisplayAlert("Başarılı", "Kayıt Silindi", "Ok");
                }
                else
                {
                    DisplayAlert("Başarısız", "Sorunla Karşılaşıldı", "Ok");

                }
            }
            else
            {
                DisplayAlert("Başarısız", " Kayıt Yok", "Ok");

            }
        }

        private void CheckUser(object sender, EventArgs e)
        {
            if (_CheckUser())
            {
                string UserName = GetFirstUser();
                DisplayAlert("Uyarı", "Giriş Yapan " + UserName, "Ok");
                
            }
            else
            {
                DisplayAlert("Uyarı", "Giriş Yapılmamış!", "Ok");
                
            }
        }

        /// <summary>
        /// Returns null when no user is stored, so callers check _CheckUser first.
        /// </summary>
        public string GetFirstUser()
        {
            SQLiteManager sQLiteManager = new SQLiteManager();
            UserList users = new UserList();
            UserList _users = sQLiteManager.GetFirstUser();
            if (_users != null)
            {
                return _users.UserName;
            }
            return null;
        }

        /// <summary>
        /// True when the manager returns any first user; every handler uses this as its gate.
        /// </summary>
        public bool _CheckUser()
        {
            SQLiteManager sQLiteManager = new SQLiteManager();
            UserList users = new UserList();
            if ((sQLiteManager.GetFirstUser()) != null)
            {
                return true;
            }
            return false;
        }

    }
}
