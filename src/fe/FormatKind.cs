namespace fe
{
	/// <summary>
	/// Kind of a number-format section (what GetPartKind reports) and of the content a
	/// Masking.MaskBuffer holds (what Mode reports). None is a buffer that holds nothing yet; the
	/// formatters also test it as EMPTY, Empty, DATETIME and InvalidToken, so those are the same
	/// value. Several kinds are written in two spellings (Date and DATE ...), which are aliases.
	/// </summary>
	public enum FormatKind
	{
		None = 0,
		Text = 1,
		STRING = 2,
		NUMBER = 3,
		PERCENT = 4,
		SCIENTIFIC = 5,
		Fraction = 6,
		DATE = 7,
		GENERAL = 8,
		AUTO = 9,
		Value = 10,
		CHARARRAY = 11,
		Literal = 12,

		EMPTY = None,
		Empty = None,
		DATETIME = None,
		InvalidToken = None,
		Number = NUMBER,
		Scientific = SCIENTIFIC,
		Date = DATE,
		General = GENERAL,
		// A literal text section of a date format: it is formatted as a CompositeFormat.
		BOOLEAN = STRING,
	}
}
