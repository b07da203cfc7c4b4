namespace bew {
	/// <summary>
	/// Width of an arrow head of a chart line.
	/// </summary>
	public enum JoinNative {
		Narrow = 0,
		Medium = 1,
		Wide = 2
	}
}
