namespace cie {
	/// <summary>
	/// Where a data label sits relative to its point, bar or slice. Default lets the chart type
	/// decide; BestFit (Auto) lets the renderer choose.
	/// </summary>
	public enum LabelPosition {
		Default = 0,
		Center = 1,
		InsideBase = 2,
		InsideEnd = 3,
		Inside = InsideEnd,
		OutsideEnd = 4,
		Outside = OutsideEnd,
		Above = 5,
		Top = Above,
		Below = 6,
		Bottom = Below,
		Left = 7,
		Right = 8,
		BestFit = 9,
		Auto = BestFit,
		Custom = 10,
		None = 11,
		NoRotationZoom4Points = 12,
		NoRotationZoom8Points = 13
	}
}
