using System.Runtime.InteropServices;

namespace cfh
{	
	/// <summary>
	/// Specifies options that will be used to save a document as HTML.
	/// </summary>
	[ComVisibleAttribute(true)]
	public class HtmlOptions : SaveOptions.SaveSettings
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public HtmlOptions()
		{
			exportSettings = bp.OutputKind.Html;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="loadFormat">Format of the file.</param>
		public HtmlOptions(bp.OutputKind loadFormat) : base()
		{
			// loadFormat is ignored; the output kind is always Html.
			exportSettings = bp.OutputKind.Html;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="lo">Base options</param>
		internal HtmlOptions(SaveOptions.SaveSettings lo) : base()
		{
			exportSettings = bp.OutputKind.Html;
			CopySettingsFrom(lo);
		}
	}
}
