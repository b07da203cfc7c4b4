namespace akx
{
	/// <summary>
	/// An extra drawing record kept with a drawing block as read (the colour list of the
	/// drawing), counted in the block's size.
	/// </summary>
	internal class RecordExtension
	{
		/// <summary>
		/// The record with its 8-byte header; null when there is none.
		/// </summary>
		internal byte[] Record;

		/// <summary>
		/// Bytes the record takes.
		/// </summary>
		internal int GetSize()
		{
			return this.Record == null ? 0 : this.Record.Length;
		}
	}
}
