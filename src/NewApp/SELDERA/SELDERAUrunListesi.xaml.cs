/*
 * A Xamarin.Forms page that fills a list with eight fixed product items in its constructor and
 * assigns that list as the binding context of the myfloatList control. Each item raises
 * PropertyChanged, so bound views refresh when one of its values changes. Two event handlers let
 * the page close itself from the modal stack or open a popup form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DLToolkit.Forms.Controls;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.SELDERA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SELDERAUrunListesi : ContentPage
    {
        /// <summary>
        /// A bindable item. Each setter returns early when the new value equals the stored one
        /// under ordinal comparison, so unchanged values never raise PropertyChanged.
        /// </summary>
        public class Items:INotifyPropertyChanged
        {
            private string _iD;
            private string _title;
            private string _imageID;

            public string ID
            {
                get { return _iD; }
                set
                {
                    if (string.Equals(_iD, value, StringComparison.Ordinal))
                        return;

                    _iD = value;
                    OnPropertyChanged(nameof(ID));
                }
            }

            public string Title 
            {
                get { return _title; }
                set
                {
                    if (string.Equals(_title, value, StringComparison.Ordinal))
                        return;

                    _title = value;
                    // Titlee reads straight from Title, so a Title change also notifies Titlee.
                    // Bindings to either name then refresh.
                    OnPropertyChanged(nameof(Titlee));
                    OnPropertyChanged(nameof(Title));
                }
            }

            public string ImageID
            {
                get { return _imageID; }
                set
                {
                    if (string.Equals(_imageID, value, StringComparison.Ordinal))
                        return;

                    _imageID = value;
                    OnPropertyChanged(nameof(ImageID));
                }
            }
            /// <summary>
            /// An alias over Title. Its setter goes through the Title setter, which already raises
            /// both notifications, and then raises Titlee again. One real change therefore fires
            /// Titlee twice and Title once.
            /// </summary>
            public string Titlee
            {
                get => Title;
                set
                {
                    if (string.Equals(Titlee, value, StringComparison.Ordinal))
                        return;

                    Title = value;
                    OnPropertyChanged(nameof(Titlee));
                }
           } 

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// CallerMemberName would supply the calling member's name, but every call in this
            /// class passes the name explicitly.
            /// </summary>
            protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// A plain List, so adding or removing items after binding does not notify the view. Only
        /// per-item property changes propagate.
        /// </summary>
        List<Items> myItem = new List<Items>();
        public SELDERAUrunListesi()
        {
            InitializeComponent();
            
               // Eight items with IDs "1" through "8", all sharing the same title and image file.
               myItem.Add(new Items
                {
                ID = "1",
                    Titlee = "1",
                    ImageID = "urun1.png"
                });
               myItem.Add(new Items
               {
                   ID = "2",
                   Titlee = "1",
                   ImageID = "urun1.png"
               });
               myItem.Add(new Items
               {
                   ID = "3",
                   Titlee = "1",
                   ImageID = "urun1.png"
               });
               myItem.Add(new Items
               {
                   ID = "4",
                   Titlee = "1",
                   ImageID = "urun1.png"
               });
               myItem.Add(new Items
               {
                   ID = "5",
                   Titlee = "1",
                   ImageID = "urun1.png"
               });
               myItem.Add(new Items
               {
                   ID = "6",
                   Titlee = "1",
                   ImageID = "urun1.png"
               });
               myItem.Add(new Items
               {
                   ID = "7",
                   Titlee = "1",
                   ImageID = "urun1.png"
               });
               myItem.Add(new Items
               {
                   ID = "8",
                   Titlee = "1",
                   ImageID = "urun1.png"
               });

            // Assigned once, after all eight items are added.
            myfloatList.BindingContext = myItem;
        } 
        void ClickedBack(object sender, EventArgs e)
        {
            // Removes the top page of the modal stack. The returned task is not awaited, so the
            // handler returns before the pop completes.
            Navigation.PopModalAsync();
        }

        void ClickBilgiAl(object sender, EventArgs e)
        {
            // Pushes a new popup form instance on each tap. The task is not awaited.
            PopupNavigation.Instance.PushAsync(new NewApp.SELDERA.SELDERABilgiForm());
        }
    }
}
