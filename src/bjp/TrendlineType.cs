namespace bjp {
	/// <summary>
	/// Kind of a trendline fitted to a chart series.
	/// </summary>
	public enum TrendlineType {
		Exponential = 0,
		Linear = 1,
		Logarithmic = 2,
		MovingAverage = 3,
		Polynomial = 4,
		Power = 5
	}
}
