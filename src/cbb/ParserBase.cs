namespace cbb
{
	/// <summary>
	/// A parser of typed cell text (Parsing3.NumberParser, App.DateParsing.DateTimeParser): ParseValue
	/// turns the text into a value, or null when the text is not of its kind, and GetDisplayFormat then gives
	/// the display format that the parsed text implies.
	/// </summary>
	public abstract class ParserBase
	{
		internal abstract object ParseValue(string text);

		internal abstract string GetDisplayFormat();
	}
}
