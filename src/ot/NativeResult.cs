namespace ot {
	/// <summary>
	/// Display unit of a value axis as a negated power of ten: the axis values are shown divided
	/// by that power (Thousands = -3 shows 5000 as 5).
	/// </summary>
	public enum NativeResult {
		None = 0,
		Hundreds = -2,
		Thousands = -3,
		Millions = -6,
		Billions = -9,
		Trillions = -12
	}
}
