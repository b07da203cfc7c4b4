namespace boz {
	/// <summary>
	/// Position of the tick labels of an axis (High 0, Low 1, NextToAxis 2, None 3, as amn.AxisReference
	/// numbers them). Axis and NextTo mean next to the axis; Inside, zfg and ToDrawTogether mean no
	/// labels of their own.
	/// </summary>
	public enum TickLabelPosition {
		High = 0,
		Low = 1,
		NextToAxis = 2,
		None = 3,
		Axis = NextToAxis,
		NextTo = NextToAxis,
		Inside = None,
		zfg = None,
		ToDrawTogether = None
	}
}
