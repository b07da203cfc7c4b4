using System.Linq;
using NewApp.ConnectionHelper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.Dorrero
{
    /// <summary>
    /// Lists the notifications that SQLiteManager has stored.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroBildirim : ContentPage
    {
        public DorreroBildirim()
        {
            InitializeComponent();
            lstBildirimler.ItemsSource = new SQLiteManager().GetNotifications().ToList();
        }
        private void BackButton_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}
