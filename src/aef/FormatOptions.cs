using System.Runtime.InteropServices;

namespace aef
{	
	/// <summary>
	/// Specifies options that will be used to save a formatted document.
	/// </summary>
	[ComVisibleAttribute(true)]
	public class FormatOptions : SaveOptions.SaveSettings
	{
		bool includeHeaders;
		bool includeFooters;
		bool includeNotes;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public FormatOptions()
		{
			// Headers and footers are on by default; notes stay off unless SetIncludeNotes is
			// called.
			includeHeaders = true;
			includeFooters = true;
			exportSettings = bp.OutputKind.Formatted;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="loadFormat">Format of the file.</param>
		public FormatOptions(bp.OutputKind loadFormat) : base()
		{
			includeHeaders = true;
			includeFooters = true;
			// Unlike the other constructors, this one stores loadFormat as given, so a
			// FormatOptions may carry a non-Formatted output kind.
			exportSettings = loadFormat;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="lo">Base options</param>
		internal FormatOptions(SaveOptions.SaveSettings lo) : base()
		{
			includeHeaders = true;
			includeFooters = true;
			exportSettings = bp.OutputKind.Formatted;
			CopySettingsFrom(lo);
		}

		#region FormatOptions Members

		public bool GetIncludeHeaders()
		{
			return includeHeaders;
		}

		public void SetIncludeHeaders(bool value)
		{
			includeHeaders = value;
		}

		public bool GetIncludeFooters()
		{
			return includeFooters;
		}

		public void SetIncludeFooters(bool value)
		{
			includeFooters = value;
		}

		public bool GetIncludeNotes()
		{
			return includeNotes;
		}

		public void SetIncludeNotes(bool value)
		{
			includeNotes = value;
		}
		#endregion FormatOptions Members
	}
}
