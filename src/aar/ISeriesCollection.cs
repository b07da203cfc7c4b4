namespace aar
{
	/// <summary>
	/// The series of a chart canvas and the category labels of its two category axes.
	/// </summary>
	internal interface ISeriesCollection
	{
		int Count { get; }

		bwa.Series2 this[int index] { get; }

		bwa.Series2 Add(Stacking.ChartType type);

		void RemoveAt(int index);

		/// <summary>
		/// Category labels of the primary axes.
		/// </summary>
		aoc.DataPointList imethod_0();

		/// <summary>
		/// Category labels of the secondary axes.
		/// </summary>
		aoc.DataPointList imethod_1();

		aoc.DataPointList GetCategoryLabels();

		aoc.DataPointList GetSecondaryCategoryLabels();
	}
}
