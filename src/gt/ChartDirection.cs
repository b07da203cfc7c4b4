namespace gt {
	/// <summary>
	/// Direction the bars of a bar sparkline are drawn in: positive bars up, negative bars down,
	/// or the two swapped.
	/// </summary>
	public enum ChartDirection {
		BarPos = 0,
		BarNeg = 1,
		BarPosNegInversed = 2
	}
}
