namespace dg {
	/// <summary>
	/// Compound type of a chart line: how many parallel strokes it is drawn with.
	/// </summary>
	public enum PaddingNative {
		Triple = 0,
		Single = 1,
		Double = 2,
		ThickThin = 3
	}
}
