namespace bem
{
	/// <summary>
	/// One category label of a chart axis, as the chart builder fills it: its number format,
	/// whether it is hidden or has its own format, and the labels of the next level under it.
	/// </summary>
	internal interface CategoryItem
	{
		void SetNumberFormat(string value);

		void SetHidden(bool value);

		void SetCustom(bool value);

		aoc.DataPointList GetChildren();
	}
}
