namespace bll {
	/// <summary>
	/// Polygon fill mode of a metafile.
	/// </summary>
	public enum FillRule {
		Alternate = 1,
		Winding = 2
	}
}
