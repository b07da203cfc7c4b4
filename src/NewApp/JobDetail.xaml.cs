/*
 * Shows a job's name and description, and lets the user open an application page for that job in a
 * modal or close this page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobDetail : ContentPage
    {
        /// <summary>
        /// Kept from the constructor so the apply button can pass it to ApplyPage.
        /// </summary>
        int _isId;

        public JobDetail(int isId, string isAdi,string isTanimi)
        {
            InitializeComponent();
            _isId = isId;
            lblPozisyonAdi.Text = isAdi;
            lblPozisyonDetayı.Text = isTanimi;
        }

        void OnClickBasvur(object sender, EventArgs e)
        {
            // The navigation task is not awaited.
            Navigation.PushModalAsync(new ApplyPage(_isId, 13, 65));
        }

        void ClickedBackButton(object sender, EventArgs e)
        {
            // Pops the topmost modal page off the navigation stack.
            Navigation.PopModalAsync();
        }
    }
}
