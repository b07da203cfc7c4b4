/*
 * Modal page with its navigation bar hidden: tapping a list item opens that video on youtube.com,
 * and the back control closes the page.
 */
using System;
using NewApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class YouTubeChannelPage : ContentPage
    {
        public YouTubeChannelPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
        }

        void ListViewOnItemTapped(object sender, ItemTappedEventArgs itemTappedEventArgs)
        {
            var youTubeItem = itemTappedEventArgs.Item as YouTubeItem;

            // If the tapped item is not a YouTubeItem, VideoId is null and the URL ends in "v=".
            Device.OpenUri(new Uri("https://www.youtube.com/watch?v=" + youTubeItem?.VideoId));
        }

        private void BackButton_Tapped(object sender, EventArgs e)
        {
            // Only closes this page if it was pushed modally.
            Navigation.PopModalAsync();
        }
    }
}
