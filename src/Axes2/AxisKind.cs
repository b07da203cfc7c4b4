namespace Axes2
{
	/// <summary>
	/// Where a pivot field is placed: hidden, on rows, on columns, as a page (filter) field or as
	/// a data field (0 to 4). The other names come from the files that read and paint the table:
	/// rows are on the left, columns on top, page fields are the two-column filter block above the
	/// table (the footers list) and data fields the headers list.
	/// </summary>
	public enum AxisKind
	{
		None = 0,
		Row = 1,
		Column = 2,
		Page = 3,
		Data = 4,

		unused = None,
		any = Row,
		XLRows = Row,
		unk = Row,
		left = Row,
		xlNumFmt = Column,
		XLColumns = Column,
		unj = Column,
		top = Column,
		ogq = Column,
		xlStyle = Page,
		Filter = Page,
		all = Data,
	}
}
