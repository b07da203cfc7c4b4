namespace azd {
	/// <summary>
	/// Tick mark placement of an axis (record code 0 None, 1 Inside, 2 Outside, 3 Cross).
	/// </summary>
	public enum AxisBound {
		Cross = 0,
		Inside = 1,
		None = 2,
		Outside = 3,
		Fixed = 4,
		Custom = 5
	}
}
