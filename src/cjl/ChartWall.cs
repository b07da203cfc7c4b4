namespace cjl
{
	/// <summary>
	/// Format of the walls of a 3-D chart (the back wall and the side wall each have one): the fill
	/// and the border line.
	/// </summary>
	public class ChartWall : bvx.LineInfo
	{
		internal ChartWall(bpr.ChartModel2 chart) : base(chart)
		{
		}

		/// <summary>
		/// Takes the fill and border of another wall.
		/// </summary>
		internal void CopyWallFrom(ChartWall source)
		{
			CopyFillAndLineFrom(source);
		}
	}
}
