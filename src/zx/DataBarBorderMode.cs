namespace zx
{
	/// <summary>
	/// Whether a data bar's fill has a border of its own colour: Open (no border, 0) or Close
	/// (border, 1), which the writer also names Custom.
	/// </summary>
	internal enum DataBarBorderMode
	{
		Open = 0,
		Close = 1,
		Custom = Close,
	}
}
