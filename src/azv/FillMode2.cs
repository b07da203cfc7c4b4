namespace azv {
	/// <summary>
	/// Width of a line-end arrow head.
	/// </summary>
	public enum FillMode2 {
		Narrow = 0,
		Medium = 1,
		Automatic = Medium,
		Wide = 2
	}
}
