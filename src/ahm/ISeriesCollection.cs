namespace ahm
{
	/// <summary>
	/// The legend entries of a chart, by the index of the series or trendline they stand for.
	/// </summary>
	internal interface ISeriesCollection
	{
		ajn.ISeries Add(int id);
	}
}
