/*
 * Builds a bottom-tab page from its compiled XAML, then hides the navigation bar and sets the tab
 * bar's text color and fixed mode.
 */
using BottomBar.XamarinForms;
using FreshMvvm;
using FreshMvvm.PluginInterfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.Dorrero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroBottomNav : BottomBarPage
    {
        public DorreroBottomNav()
        {
            // Runs first, so the values set below override any that the XAML assigns.
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BarTextColor = Color.YellowGreen;
            FixedMode = true;

        }
    }
}
