/*
 * Xamarin.Forms page whose back-button tap closes it by popping the modal navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.Dorrero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroHakkimizda : ContentPage
    {
		public DorreroHakkimizda ()
		{
			// Builds the controls declared in the page's XAML, so it must run before any of them
			// is used.
			InitializeComponent ();
		}

        private void BackButton_Tapped(object sender, EventArgs e)
        {
            // Removes the topmost modal page.
            Navigation.PopModalAsync();
        }
    }
}
