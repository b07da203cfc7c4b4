/*
 * Shows a modal page with no navigation bar, where tapping the Back image plays a brief press
 * animation and then closes the modal.
 */
using System;
using Xamarin.Forms;

namespace NewApp.Dorrero {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DorreroYoutubePage : global::Xamarin.Forms.ContentPage {
        
        public DorreroYoutubePage() {
            this.Padding = new Thickness(0, Device.OS == TargetPlatform.iOS ? 20 : 0, 0, 0);
            this.InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);


            var tap = new TapGestureRecognizer();
            tap.Tapped += tapButton_Tapped;
            Back.GestureRecognizers.Add(tap);
        }
        private async void tapButton_Tapped(object sender, EventArgs e)
        {
            // A sender that is not an Image becomes null and fails the Back check, so nothing
            // happens.
            var item = sender as Image;

            if (item == Back)
            {
                // Shrinks to 95% over 100 ms and restores over 50 ms; awaiting both lets the page
                // close only after the animation ends.
                await Back.ScaleTo(0.95, 100, Easing.CubicOut);
                await Back.ScaleTo(1, 50, Easing.CubicIn);
                await Navigation.PopModalAsync();
            }
        }
        private void ListViewOnItemTapped(object sender, ItemTappedEventArgs itemTappedEventArgs) {
            
        }
    }
}
