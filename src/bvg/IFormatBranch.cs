namespace bvg
{
	/// <summary>
	/// One section of a parsed number format (Conversion2.FormatParserBase and its subclasses):
	/// it reports its kind and formats a value into a Masking.MaskBuffer.
	/// </summary>
	internal interface IFormatBranch
	{
		fe.FormatKind GetPartKind();

		Masking.MaskBuffer Format(Options5.PlaceholderOptions context, object value);

		Masking.MaskBuffer Format(Options5.PlaceholderOptions context, System.TypeCode typeCode, object value);

		/// <summary>
		/// The same as Format(context, value); the CSV writer calls it by this name.
		/// </summary>
		Masking.MaskBuffer FormatObject(Options5.PlaceholderOptions context, object value);
	}
}
