namespace pv
{
	/// <summary>
	/// The trendlines of a chart series.
	/// </summary>
	internal interface IItemCollection
	{
		int Count { get; }

		bob.IItem this[int index] { get; }

		int Add(bjp.TrendlineType type);
	}
}
