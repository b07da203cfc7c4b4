/*
 * Defines a Xamarin.Forms content page, compiled from XAML, whose code-behind only loads its
 * markup.
 */
using Com.OneSignal.Abstractions;
using NewApp.ViewModels.Dorrero;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace NewApp.Dorrero
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DorreroSiparis : ContentPage
	{
		public DorreroSiparis ()
		{
			// Builds the page's controls from the compiled XAML, so named elements stay unset
			// before this call.
			InitializeComponent ();
		}
	}
}
