namespace avj
{
	/// <summary>
	/// Reads the header lines of a web archive.
	/// </summary>
	internal static class HeaderParser
	{
		/// <summary>
		/// True when the line is a part boundary, that is, contains the (non-empty) boundary.
		/// </summary>
		internal static bool IsBoundary(string line, string boundary)
		{
			return line != null && boundary != null && boundary.Length != 0 && line.IndexOf(boundary) != -1;
		}

		/// <summary>
		/// The value of a header line: what follows its first colon, without surrounding white
		/// space. A line without a colon gives an empty string.
		/// </summary>
		internal static string GetHeaderValue(string line)
		{
			int colon = line.IndexOf(':');
			if (colon < 0)
			{
				return string.Empty;
			}
			return line.Substring(colon + 1).Trim();
		}
	}
}
