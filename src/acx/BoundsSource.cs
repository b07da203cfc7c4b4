namespace acx
{
	/// <summary>
	/// How cells move when a range is inserted or deleted: down or right for an insertion, up or
	/// left for a deletion, or not at all. The other names are those the comments, range, packet
	/// and pivot code give the same four moves (RowsInserted is Down, ColumnsDeleted is Left ...).
	/// </summary>
	public enum BoundsSource
	{
		Down = 0,
		Left = 1,
		Right = 2,
		Up = 3,
		None = 4,

		ShiftDown = Down,
		ShiftLeft = Left,
		ShiftRight = Right,
		ShiftUp = Up,
		xlDown = Down,
		xlToLeft = Left,
		xlRight = Right,
		xlUp = Up,
		RowsInserted = Down,
		ColumnsDeleted = Left,
		ColumnsInserted = Right,
		RowsDeleted = Up,
		InsertRow = Down,
		InsertColumn = Right,
		Row = Down,
		Column = Right,
		dii = Down,
		dij = Left,
		dik = Right,
		ayt = Up,
	}
}
