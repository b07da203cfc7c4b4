/*
 * Xamarin.Forms page built from compiled XAML that closes itself from the modal stack when its
 * back control is tapped.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace NewApp.Dorrero{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroReferanslar:ContentPage{
       public DorreroReferanslar(){
			InitializeComponent();
		}

        void BackButton_Tapped(object sender, System.EventArgs e)
        {
            // Assumes the page was pushed modally; the returned task is not awaited.
            Navigation.PopModalAsync();
        }
    }
}
