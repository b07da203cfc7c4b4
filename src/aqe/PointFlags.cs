namespace aqe {
	/// <summary>
	/// Type of a point of a metafile PolyDraw record (PT_*). CloseFigure is combined with LineTo or
	/// BezierTo.
	/// </summary>
	[System.Flags]
	public enum PointFlags : byte {
		CloseFigure = 0x01,
		LineTo = 0x02,
		BezierTo = 0x04,
		MoveTo = 0x06
	}
}
