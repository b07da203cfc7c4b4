using System.Runtime.InteropServices;

namespace bhp
{	
	/// <summary>
	/// Specifies options that will be used to save a document as plain text.
	/// </summary>
	[ComVisibleAttribute(true)]
	public class PlainTextOptions : SaveOptions.SaveSettings
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public PlainTextOptions()
		{
			exportSettings = bp.OutputKind.PlainText;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="loadFormat">Format of the file.</param>
		public PlainTextOptions(bp.OutputKind loadFormat) : base()
		{
			// loadFormat is ignored; the output kind is always PlainText.
			exportSettings = bp.OutputKind.PlainText;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="lo">Base options</param>
		internal PlainTextOptions(SaveOptions.SaveSettings lo) : base()
		{
			exportSettings = bp.OutputKind.PlainText;
			CopySettingsFrom(lo);
		}
	}
}
