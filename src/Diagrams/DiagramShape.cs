/*
 * Drawing object of item kind 3. It adds no state of its own, so CopyFrom hands everything to
 * CopyBaseFrom.
 */
namespace Diagrams
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class DiagramShape : bwf.DrawingObject
	{
		internal DiagramShape(gl.ItemList drawingDoc)
			: base(drawingDoc, (bwq.ItemKind)0x3, drawingDoc)
		{
		}

		internal void CopyFrom(DiagramShape tr, Display2.DisplayState rt)
		{
			CopyBaseFrom(tr, rt);
		}
	}
}
