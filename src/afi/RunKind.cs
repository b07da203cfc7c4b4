namespace afi
{
	/// <summary>
	/// Kind of a header or footer segment: literal text, or a field (sheet name, date, file name, picture,
	/// page count, page number, time, file path).
	/// </summary>
	public enum RunKind
	{
		Text,
		SheetName,
		Date,
		FileName,
		Picture,
		PageCount,
		PageNumber,
		Time,
		FilePath,
	}
}
