namespace clz {
	/// <summary>
	/// Kind of a gradient fill: linear at an angle, radial (circle), rectangular, or following the
	/// shape's path.
	/// </summary>
	public enum ChartKind {
		LinearAngle = 0,
		Linear = LinearAngle,
		Circle = 1,
		Radial = Circle,
		Rectangle = 2,
		Shape = 3,
		Path = Shape
	}
}
