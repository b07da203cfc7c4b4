namespace jf {
	/// <summary>
	/// Reading order of text.
	/// </summary>
	public enum AlignmentKind {
		Context = 0,
		LeftToRight = 1,
		RightToLeft = 2
	}
}
