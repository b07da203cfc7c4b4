namespace byi
{
	/// <summary>
	/// The marker of a chart series or data point: its shape, size, fill and border.
	/// </summary>
	internal interface IDataPointMarker
	{
		nc.MarkerStyle MarkerStyle { get; set; }

		int MarkerSize { get; set; }

		alc.IArea Area { get; }

		btu.ILineFormat Border { get; }
	}
}
