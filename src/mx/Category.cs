namespace mx
{
	/// <summary>
	/// Mode of a shape's text frame, 0 to 14 (Value0 to Value14). Unspecified is Value14, the value the
	/// parser gives for null or unknown text and the one the writer leaves out. Centered is a further mode
	/// set by the shape format.
	/// </summary>
	public enum Category
	{
		Value0 = 0,
		Value1 = 1,
		Value2 = 2,
		Value3 = 3,
		Value4 = 4,
		Value5 = 5,
		Value6 = 6,
		Value7 = 7,
		Value8 = 8,
		Value9 = 9,
		Value10 = 10,
		Value11 = 11,
		Value12 = 12,
		Value13 = 13,
		Value14 = 14,
		Unspecified = Value14,
		Centered = 15,
	}
}
