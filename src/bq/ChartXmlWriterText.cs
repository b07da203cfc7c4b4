namespace bq
{
	/// <summary>
	/// Shared text of the legacy chart XML writer (ChartExport.ChartXmlWriter).
	/// </summary>
	internal static class ChartXmlWriterText
	{
		/// <summary>
		/// The prefix of every shape id the writer gives out (the id is this prefix plus a counter).
		/// The text is one of the product's hidden strings, so it is blank here.
		/// </summary>
		internal static readonly string qxm = "";
	}
}
