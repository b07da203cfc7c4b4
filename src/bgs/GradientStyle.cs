namespace bgs {
	/// <summary>
	/// Shape of a preset two-colour gradient: bands running horizontally, vertically, or along
	/// either diagonal.
	/// </summary>
	public enum GradientStyle {
		Horizontal = 0,
		Vertical = 1,
		DiagonalUp = 2,
		DiagonalDown = 3
	}
}
