namespace akf {
	/// <summary>
	/// Length of a line-end arrow head.
	/// </summary>
	public enum AnchorKind {
		Short = 0,
		Medium = 1,
		None = Medium,
		Long = 2
	}
}
