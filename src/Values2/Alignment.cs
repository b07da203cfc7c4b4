namespace Values2
{
	/// <summary>
	/// The function that sums up a pivot data field or a grouped block of rows, 0 to 10 in the
	/// order of the pivot records (Sum, Count, Average, Max, Min, Product, CountNums, StdDev,
	/// StdDevP, Var, VarP). The upper-case names are the same functions as the value collector
	/// switches on them (newApp.cs Aggregate: TEXT sums, BLANK counts, DECIMAL counts numbers ...).
	/// </summary>
	public enum Alignment
	{
		Sum = 0,
		Count = 1,
		Average = 2,
		Max = 3,
		Min = 4,
		Product = 5,
		CountNums = 6,
		StdDev = 7,
		StdDevP = 8,
		Var = 9,
		VarP = 10,

		Default = Sum,
		CountNumbers = CountNums,
		StdDevp = StdDevP,
		Varp = VarP,

		TEXT = Sum,
		BLANK = Count,
		WHOLE = Average,
		HALF = Max,
		PERCENT = Min,
		SCIENTIFIC = Product,
		DECIMAL = CountNums,
		FRACTION = StdDev,
		FORMULA = StdDevP,
		LOGIC = Var,
		CURRENCY = VarP,
	}
}
