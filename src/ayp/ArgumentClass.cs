namespace ayp {
	/// <summary>
	/// Class a formula argument is evaluated as.
	/// </summary>
	public enum ArgumentClass {
		None = 0,
		Value = 1,
		Reference = 2,
		Array = 3,
		Cell = 4,
		Name = 5,
		Shared = 6,
		Validation = 7,
		Default = 8
	}
}
