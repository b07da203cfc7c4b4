namespace bex {
	/// <summary>
	/// Layout engine a chart is drawn with: the legacy one or the modern one.
	/// </summary>
	public enum LayoutVersion {
		Legacy = 0,
		Modern = 1
	}
}
