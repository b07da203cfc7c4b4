using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.SELDERA
{
    /// <summary>
    /// SELDERA's main page: the SELDERAMaster menu beside the SELDERAGenel page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterMainPage : MasterDetailPage
    {
        public MasterMainPage()
        {
            InitializeComponent();

            // The menu's items open their pages modally, so the detail stays as it is.
            Master = new SELDERAMaster();
            Detail = new NavigationPage(new SELDERAGenel());
        }
    }
}
