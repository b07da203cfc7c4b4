/*
 * Fills the brand, model and product pickers with one fixed entry each and preselects it. The
 * search button opens the result list as a modal page, and the exit button pops the top modal
 * page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.SELDERA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SELDERAUrunAra : ContentPage
    {
        public SELDERAUrunAra()
        {
            InitializeComponent();

            marka.Items.Add("Bmw");
            marka.SelectedIndex = 0;

            model.Items.Add("E39");
            model.SelectedIndex = 0;

            urun.Items.Add("Hava Filtre Körüğü");
            urun.SelectedIndex = 0;
           
        }
        public void markaPickerChanged(object sender, EventArgs e) { 
        
        }
        public void modelPickerChanged(object sender, EventArgs e)
        {

        }
        public void urunPickerChanged(object sender, EventArgs e)
        {

        }
        void ClickedExit(object sender, EventArgs e) {
            Navigation.PopModalAsync();
        }
        void ClickedUrunAra(object sender, EventArgs e) {
            // Each tap pushes a new list page instance onto the modal stack.
            Navigation.PushModalAsync(new SELDERAUrunListesi());
        }

        
    }
}
