namespace ap
{
	/// <summary>
	/// The data points of a chart series.
	/// </summary>
	internal interface IPointCollection
	{
		int Count { get; }

		IPoint this[int index] { get; }

		IPoint Add(double value);
	}
}
