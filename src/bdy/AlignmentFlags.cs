namespace bdy {
	/// <summary>
	/// Text alignment of a metafile (TA_*). Center masks the horizontal bits, Baseline the vertical
	/// ones.
	/// </summary>
	[System.Flags]
	public enum AlignmentFlags {
		Top = 0,
		UpdatePosition = 1,
		Right = 2,
		Center = 6,
		Bottom = 8,
		Baseline = 24
	}
}
