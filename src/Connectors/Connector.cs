using System.Windows.Forms;

namespace Connectors
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Connector : bwf.DrawingObject
	{
		/// <summary>
		/// Kind 6, with its own text content.
		/// </summary>
		internal Connector(gl.ItemList drawingDoc)
			: base(drawingDoc, (bwq.ItemKind)6, drawingDoc)
		{
			((bwf.DrawingObject)this).ktj = new Shapes2.TextContent(this);
		}

		/// <summary>
		/// The text box's text, which holds whether its text is locked (the TXO record's lock-text
		/// bit, and on by default for a text box read from XML).
		/// </summary>
		internal Shapes2.TextContent GetLinkState()
		{
			return GetTextContent();
		}

		internal void CopyFrom(Connector sg, Display2.DisplayState rt)
		{
			CopyBaseFrom(sg, rt);
		}
	}
}
