namespace ImageFormats
{
	/// <summary>
	/// Reaches a drawing object's entry (ShapeEntry) from the object: the drawing object keeps no
	/// entry data of its own, so the entry is a view over it.
	/// </summary>
	internal static class ShapeEntries
	{
		internal static ShapeEntry GetEntryInfo(this bwf.DrawingObject drawingObject)
		{
			return new ShapeEntry(drawingObject);
		}
	}
}
