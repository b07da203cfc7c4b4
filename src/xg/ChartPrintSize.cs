namespace xg
{
	/// <summary>
	/// Custom data mode of a chart model, as the chart records give it (0 to 2).
	/// </summary>
	public enum ChartPrintSize
	{
	}
}
