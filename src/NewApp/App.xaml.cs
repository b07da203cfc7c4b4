/*
 * Sets up the app's root page and push-notification handling: the constructor shows
 * DorreroMasterMain, then registers OneSignal callbacks. When a user opens a notification, its
 * "key" text is saved as an AppNotification through SQLiteManager, and DorreroBildirim is pushed
 * modally over the main page. Static properties hold the database file name and server base
 * addresses that other pages read.
 */
using FFImageLoading.Forms.Platform;
using NewApp.Dorrero;
using System;
using NewApp.Doktor;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NewApp.Models;
using NewApp.ConnectionHelper;

namespace NewApp
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // MainPage must exist before HandleNotificationOpened runs, because that handler
            // navigates through MainPage.Navigation.
            MainPage = new DorreroMasterMain();
            
            OneSignal.Current.StartInit("YOUR_ONESIGNAL_APP_ID")
             .HandleNotificationOpened(HandleNotificationOpened)
             .HandleNotificationReceived(HandleNotificationReceived)
             .InFocusDisplaying(OSInFocusDisplayOption.Notification)
             .EndInit();
        }
        private void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
            // The payload's additional data must contain both "key" and "type", because the
            // indexer has no fallback for a missing entry.
            string message = result.notification.payload.additionalData["key"].ToString();
            // "type" must hold integer text, for example "3" becomes 3; other text makes
            // Convert.ToInt32 throw.
            int id = Convert.ToInt32(result.notification.payload.additionalData["type"].ToString());

            SQLiteManager notDb = new SQLiteManager();
            AppNotification note = new AppNotification
            {
                Message = message
            };
            notDb.InsertNotification(note);

            MainPage.Navigation.PushModalAsync(new DorreroBildirim());
        }

        private void HandleNotificationReceived(OSNotification notification)
        { 
        }

        public static  string DbName{ get; set; } = "UserDb.db3";

        // The servers the pages call, one setting for each address the code names; the pages build
        // their URLs from these.
        public static string ShopUrl { get; set; } = "https://www.shop.example";
        // DorreroPopupView names the shop without "www.".
        public static string ShopNoWwwUrl { get; set; } = "https://shop.example";
        // DorreroLoginPage's login; registration is on ShopUrl.
        public static string StoreSiteUrl { get; set; } = "https://www.store-site.example";
        // DorreroReferanslar's pictures.
        public static string MediaUrl { get; set; } = "https://media.example";
        // The video API that YouTubeChannelPageModel reads.
        public static string YouTubeApiUrl { get; set; } = "https://www.googleapis.com";


        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
