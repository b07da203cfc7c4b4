namespace jv {
	/// <summary>
	/// Shape of the bars of a 3-D bar or column chart, 0 to 5 as the chart records code them.
	/// </summary>
	public enum BarShapeKind {
		Box = 0,
		PyramidToPoint = 1,
		PyramidToMax = 2,
		Cylinder = 3,
		ConeToPoint = 4,
		ConeToMax = 5
	}
}
