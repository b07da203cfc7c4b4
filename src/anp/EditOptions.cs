namespace anp
{
	/// <summary>
	/// How a search and replace over the cells of a workbook compares text: with or without
	/// regard to case, and against the whole cell text or any part of it.
	/// </summary>
	internal class EditOptions
	{
		private bool matchCase;

		private bool matchEntireCell;

		/// <summary>
		/// True when upper and lower case must match.
		/// </summary>
		internal bool GetMatchCase()
		{
			return this.matchCase;
		}

		internal void SetMatchCase(bool value)
		{
			this.matchCase = value;
		}

		/// <summary>
		/// True when only a cell whose whole text equals the search text matches.
		/// </summary>
		internal bool GetMatchEntireCell()
		{
			return this.matchEntireCell;
		}
	}
}
