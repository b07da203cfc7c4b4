namespace cga
{
	/// <summary>
	/// One shape id cluster of a drawing group: the drawing that owns it and how many of its 1024
	/// shape ids are in use.
	/// </summary>
	internal class BlockEntry
	{
		/// <summary>
		/// Id of the drawing that owns the cluster.
		/// </summary>
		internal int DrawingId;

		/// <summary>
		/// Shape ids used in the cluster, plus one.
		/// </summary>
		internal int asul;

		/// <summary>
		/// Takes the values of another entry.
		/// </summary>
		internal void CopyFrom(BlockEntry source)
		{
			this.DrawingId = source.DrawingId;
			this.asul = source.asul;
		}
	}
}
