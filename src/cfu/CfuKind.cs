namespace cfu
{
	/// <summary>
	/// Kind code 0 to 5 of chart and map settings; for category axes the kinds are number, percent,
	/// date, text and category.
	/// </summary>
	public enum CfuKind
	{
		Number = 0,
		Percent = 1,
		Date = 2,
		Text = 3,
		Category = 4
	}
}
