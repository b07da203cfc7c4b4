namespace mp
{
	/// <summary>
	/// A drawing object placed in a sheet that the page writer writes with the cell it is
	/// anchored in: the object (aqxg), its position and size (aqxh left, aqxi top, aqxj height,
	/// aqxk width) and the row and column of its anchor cell (aqxl, aqxm).
	/// </summary>
	internal class CellSpan
	{
		internal bwf.DrawingObject aqxg;
		internal int aqxh;
		internal int aqxi;
		internal int aqxj;
		internal int aqxk;
		internal int aqxl;
		internal int aqxm;

		internal CellSpan(bwf.DrawingObject drawing)
		{
			this.aqxg = drawing;
			this.aqxh = (int)drawing.GetLeft();
			this.aqxi = (int)drawing.GetTop();
			this.aqxj = (int)drawing.GetHeight();
			this.aqxk = (int)drawing.GetWidth();
			this.aqxl = (int)drawing.GetTopRow();
			this.aqxm = (int)drawing.GetLeftColumn();
		}
	}
}
