namespace aoc
{
	/// <summary>
	/// List of the category labels of one level of a chart axis.
	/// </summary>
	internal interface DataPointList
	{
		int Count { get; }

		bem.CategoryItem this[int index] { get; }

		bem.CategoryItem AddLabel(object tag);

		void Add(bem.CategoryItem item);

		void Clear();
	}
}
