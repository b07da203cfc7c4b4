namespace bhb {
	/// <summary>
	/// Length of an arrow head of a chart line.
	/// </summary>
	public enum PenNative {
		Short = 0,
		Medium = 1,
		Long = 2
	}
}
