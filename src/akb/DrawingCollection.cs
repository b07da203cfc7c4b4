using System.Collections;

namespace akb
{
	/// <summary>
	/// The named page layouts and cell formats read from a document's style part, each table
	/// keyed by its name.
	/// </summary>
	internal class DrawingCollection
	{
		internal Hashtable PageLayouts = new Hashtable();

		/// <summary>
		/// Cell formats (App.Formatting2.CellFormat) by style name.
		/// </summary>
		internal Hashtable CellStyles = new Hashtable();

		/// <summary>
		/// The cell formats under the name the text runs look them up by.
		/// </summary>
		internal Hashtable aonr
		{
			get { return CellStyles; }
		}
	}
}
