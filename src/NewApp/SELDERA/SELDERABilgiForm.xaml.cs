/*
 * Popup page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Animations;

namespace NewApp.SELDERA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SELDERABilgiForm : Rg.Plugins.Popup.Pages.PopupPage
	{
		public SELDERABilgiForm ()
		{
			// Builds the XAML-declared controls, which are null until this call runs.
			InitializeComponent ();
		}
	}

}
