namespace atr
{
	/// <summary>
	/// Bevel style of a 3-D format, 0 to 7 (Value0 to Value7). Default is Value5, the value the parser
	/// gives for null or unknown text.
	/// </summary>
	public enum BevelStyle
	{
		Value0 = 0,
		Value1 = 1,
		Value2 = 2,
		Value3 = 3,
		Value4 = 4,
		Value5 = 5,
		Value6 = 6,
		Value7 = 7,
		Default = Value5,
	}
}
