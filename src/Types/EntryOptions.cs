namespace Types
{
	/// <summary>
	/// The type of a pivot field filter (Spreadsheet4.CellModel.style). CONSOLIDATE and SUBTOTAL
	/// are the two top-N types, which keep the highest or lowest items; the other types (value
	/// and label filters) are tested by Checks.AlignmentStyles. 0 is no type.
	/// </summary>
	public enum EntryOptions
	{
		CONSOLIDATE = 1,
		SUBTOTAL = 2,
	}
}
