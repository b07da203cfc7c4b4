namespace ard {
	/// <summary>
	/// Kind of the source value of a chart point; Unknown for any kind not listed.
	/// </summary>
	public enum FrameNative {
		Boolean = 0,
		DateTime = 1,
		Error = 2,
		Null = 3,
		Number = 4,
		String = 5,
		Unknown = 6
	}
}
