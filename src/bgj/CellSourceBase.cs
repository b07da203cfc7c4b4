namespace bgj
{
	/// <summary>
	/// A source of the rows of a sheet and of the cells of the current row, in ascending order,
	/// as the sheet writers walk them.
	/// </summary>
	internal interface CellSourceBase
	{
		/// <summary>
		/// The next row; null when there are no more.
		/// </summary>
		App.Sequencing.EventList NextGroup();

		/// <summary>
		/// The next cell of the row NextGroup returned last; null when the row has no more.
		/// </summary>
		Evaluation2.Cell NextItem();
	}
}
