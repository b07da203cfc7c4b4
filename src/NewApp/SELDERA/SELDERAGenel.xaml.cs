using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.SELDERA
{
    /// <summary>
    /// SELDERA's general page: the detail of MasterMainPage, and opened modally by the menu.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SELDERAGenel : ContentPage
    {
        public SELDERAGenel()
        {
            InitializeComponent();
        }
        void ClickedBack(object sender, EventArgs e)
        {
            // As the detail of MasterMainPage there is no modal page to close.
            if (Navigation.ModalStack.Count > 0)
                Navigation.PopModalAsync();
        }
    }
}
