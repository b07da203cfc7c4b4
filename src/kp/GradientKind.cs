namespace kp {
	/// <summary>
	/// Direction of a gradient fill.
	/// </summary>
	public enum GradientKind {
		Horizontal = 0,
		Vertical = 1,
		DiagonalUp = 2,
		DiagonalDown = 3,
		FromCorner = 4,
		FromCenter = 5,
		CenterFade = 6,
		Linear = 7
	}
}
