namespace clf {
	/// <summary>
	/// Path a non-linear gradient follows: a circle, a rectangle, or the shape's outline.
	/// </summary>
	public enum GradientDirection {
		Circle = 0,
		Rectangle = 1,
		Shape = 2
	}
}
