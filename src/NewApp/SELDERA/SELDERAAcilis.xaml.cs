/*
 * Runs an opening page that cycles three images, fading each out, swapping it and fading back in,
 * while three dot images highlight which one shows; the Gec click replaces the app's main page
 * with MasterMainPage.
 */
using System;
using FreshMvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.SELDERA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SELDERAAcilis : ContentPage
    {
        /// <summary>
        /// Index of the image Change shows next: 0 gives mountain.jpg, 1 gives Giris.jpg, 2 gives
        /// girisResimYeni.png, then it wraps back to 0.
        /// </summary>
        int changeable = 0;
        bool canF=false, canT = false, canMail = false, changed = false;
        public SELDERAAcilis()
        {
            InitializeComponent();
            // Animate is async void and not awaited, so the constructor returns while the cycle
            // keeps running.
            Animate();
        }
        private void ClickedGec(Object sender, EventArgs e)
        {
            Application.Current.MainPage = new MasterMainPage();
        }
        public async void Animate()
        {
            for (int i = 0; i < 10; i++)
            {
                {
                    await GirisImage.FadeTo(0, 3000, Easing.CubicOut);
                    Change();
                    await GirisImage.FadeTo(1, 3000, Easing.CubicOut);
                    // Undoing the increment keeps i at 0, so the loop repeats with no end, each
                    // pass taking about six seconds.
                    i--;

                }
            }
        }
        public void Change()
        {
            if (changeable == 0)
            {
                GirisImage.Source = "mountain.jpg";
                dot1.Source = "dot.png";
                dot2.Source = "yDot.png";
                dot3.Source = "dot.png";
                changeable = 1;
            }
            else if (changeable == 1)
            {
                GirisImage.Source = "Giris.jpg";
                dot1.Source = "dot.png";
                dot2.Source = "dot.png";
                dot3.Source = "yDot.png";
                changeable = 2;
            }
            else if (changeable == 2)
            {
                GirisImage.Source = "girisResimYeni.png";
                dot1.Source = "yDot.png";
                dot2.Source = "dot.png";
                dot3.Source = "dot.png";
                changeable = 0;
            }


        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
