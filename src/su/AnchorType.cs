namespace su
{
	/// <summary>
	/// How a drawing object is anchored when it is written: at an absolute position, to one cell, to two
	/// cells, or relative to the size of its chart.
	/// </summary>
	public enum AnchorType
	{
		Absolute,
		OneCell,
		TwoCell,
		RelativeSize,
	}
}
