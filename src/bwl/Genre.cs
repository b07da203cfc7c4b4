namespace bwl
{
	/// <summary>
	/// Unit of a length value. None (0) means the measure is absent; Value1 to Value12 have texts. Point,
	/// the unit a new length starts with, is Value3, which is also the default unit the writer leaves out
	/// and the value the parser gives for unknown text.
	/// </summary>
	public enum Genre
	{
		None = 0,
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
		Point = Value3,
		Default = Value3,
	}
}
