namespace beh
{
	/// <summary>
	/// One part a data label can show. The values are those of beh.LabelContentCode, which the record decoder
	/// casts from the label record's flags (1 value, 2 percent, 3 category name, 4 bubble size);
	/// 5 is the series name.
	/// </summary>
	public enum LabelContent
	{
		Value = 1,
		Percent = 2,
		CategoryName = 3,
		BubbleSize = 4,
		SeriesName = 5,
	}
}
