namespace bbu
{
	/// <summary>
	/// The settings of a top-N conditional format rule: how many items it marks (the rank, 10
	/// unless set), whether the rank is a percentage, and whether it marks the bottom items
	/// instead of the top ones.
	/// </summary>
	public class AnchorInfo
	{
		private int rank = 10;
		private bool percent;
		private bool bottom;

		/// <summary>True when the rule marks the bottom items.</summary>
		internal bool IsBottom() { return this.bottom; }
		internal void SetBottom(bool value) { this.bottom = value; }

		/// <summary>True when the rank is a percentage of the items.</summary>
		internal bool IsPercent() { return this.percent; }
		internal void SetPercent(bool value) { this.percent = value; }

		/// <summary>The rank: the number (or percentage) of items marked.</summary>
		internal int GetRank() { return this.rank; }
		internal void SetRank(int value) { this.rank = value; }

		internal void CopyFrom(AnchorInfo source)
		{
			this.rank = source.rank;
			this.percent = source.percent;
			this.bottom = source.bottom;
		}
	}
}
