namespace bex {
	/// <summary>
	/// Which kind of file a chart was read from; rwn is the binary workbook format.
	/// </summary>
	public enum ChartSourceFormat {
		None = 0,
		Xml = 1,
		rwn = 2
	}
}
