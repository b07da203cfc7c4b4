namespace bph
{
	/// <summary>
	/// The kind of value a data validation allows, 0 to 7 as the validation records store it
	/// (EventReader reads the low four bits). The lower-case names are the same kinds as the value
	/// decoder sees them: whole numbers and text lengths decode to integers, dates and times to
	/// DateTime, decimals to double, and a list to its comma-separated text. The script language
	/// names (undefined to xslt) share the values 0 to 7.
	/// </summary>
	public enum DataType
	{
		AnyValue = 0,
		WholeNumber = 1,
		Decimal = 2,
		List = 3,
		Date = 4,
		Time = 5,
		TextLength = 6,
		Custom = 7,

		None = AnyValue,
		none = AnyValue,
		integer = WholeNumber,
		numberDecimal = Decimal,
		numberReal = List,
		ewd = List,
		timestamp = Date,
		smallPrecisionTimestamp = Time,
		time = TextLength,

		undefined = 0,
		ie = 1,
		other = 2,
		js = 3,
		perl = 4,
		vbscript = 5,
		sql = 6,
		xslt = 7,
	}
}
