/*
 * Side menu page that holds a one-entry product list and handles taps: list item taps are passed
 * to the page's binding context, and two other tap handlers each show an alert.
 */
using System;
using System.Collections.Generic;
using NewApp.Expandable;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.Dorrero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroSideMenu : ContentPage
    {
        /// <summary>
        /// Public field that each instance fills with one entry, Id 1.
        /// </summary>
        public List<_Product> products = new List<_Product>
        {
            new _Product{Id=1,ProductName="Kaynak Makineleri"}
        };
        public DorreroSideMenu()
        {
            Title = "SideMenu";

            InitializeComponent();
        }

        private void ListViewItem_Tabbed(object sender, ItemTappedEventArgs e)
        {
            // Both as casts give null instead of throwing, so ShoworHiddenProducts runs only when
            // the binding context is a MainListView.
            var product = e.Item as Product;
            (BindingContext as MainListView)?.ShoworHiddenProducts(product);
        }

        public class _Product
        {
            public int Id { get; set; }
            public string ProductName { get; set; }
        }

        void kynkTapped(object sender,EventArgs args)
        {
            DisplayAlert("Uyarı", "Kaynak Makinesi", "Ok");
        }
        void rfrnsTapped(object sender,EventArgs args)
        {
            DisplayAlert("Uyarı", "Referanslar", "Ok");
        }
    }
}
