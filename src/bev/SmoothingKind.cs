namespace bev {
	/// <summary>
	/// Type of a trendline, 0 to 5 as the series records code them (polynomial of order 1 is
	/// linear). The two-letter names are the codes the text mapper reads and writes for the same
	/// numbers.
	/// </summary>
	public enum SmoothingKind {
		Exponential = 0,
		CA = Exponential,
		Linear = 1,
		OH = Linear,
		Logarithmic = 2,
		NH = Logarithmic,
		MovingAverage = 3,
		Smoothed = MovingAverage,
		NY = MovingAverage,
		Polynomial = 4,
		NM = Polynomial,
		Power = 5,
		US = Power
	}
}
