namespace mn
{
	/// <summary>
	/// The source a cell cursor asks while it walks a sheet: the index of the next row (NextRowIndex) and
	/// of the next cell in it (NextCellIndex), whether an empty cell is relative (aetg), and the callbacks
	/// that receive each row (OnRow) and cell (OnCell). A caller derives from it to drive the walk.
	/// </summary>
	public abstract class ConfigSection
	{
		/// <summary>
		/// The index of the next row to visit; a negative value ends the walk.
		/// </summary>
		internal abstract int NextRowIndex();

		/// <summary>
		/// The index of the next cell of the current row to visit; a negative value ends the row.
		/// </summary>
		internal abstract int NextCellIndex();

		internal abstract void OnRow(App.Sequencing.EventList row);

		internal abstract void OnCell(Evaluation2.Cell cell);

		internal abstract bool aetg();
	}
}
