namespace byf
{
	/// <summary>
	/// Extra values a defined name read from a workbook's XML can carry: the target value (aorf)
	/// and the source value (aorg); either may be null.
	/// </summary>
	internal class FieldDefault
	{
		internal string aorf;

		internal string aorg;
	}
}
