/*
 * Drawing object of item kind 7 that gets its own text content when constructed and copies only
 * base-class state.
 */
namespace Pages
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class PageShape : bwf.DrawingObject
	{
		internal PageShape(gl.ItemList drawingDoc)
			: base(drawingDoc, (bwq.ItemKind)0x7, drawingDoc)
		{
			((bwf.DrawingObject)this).ktj = new Shapes2.TextContent(this);
		}

		internal void CopyFrom(PageShape lm, Display2.DisplayState rt)
		{
			CopyBaseFrom(lm, rt);
		}
	}
}
