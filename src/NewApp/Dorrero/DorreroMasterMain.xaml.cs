using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NewApp.Dorrero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DorreroMasterMain : MasterDetailPage
    {
        public DorreroMasterMain()
        {
            InitializeComponent();

            Master = new DorreroSideMenu2();
            Detail = new NavigationPage(new DorreroMain());

            // Only "Change" messages whose sender is a DorreroMasterMain reach this handler,
            // which slides the menu open.
            MessagingCenter.Subscribe<DorreroMasterMain>(this, "Change", (sender) =>
            {
                this.IsPresented = true;
            });
        }
    }
}
