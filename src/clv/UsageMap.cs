namespace clv
{
	/// <summary>
	/// Counters of a drawing group: the next free shape id, and the numbers of shapes and of
	/// drawings saved.
	/// </summary>
	internal class UsageMap
	{
		/// <summary>
		/// The highest shape id in use, plus one.
		/// </summary>
		internal int nextShapeId;

		/// <summary>
		/// Number of shapes saved.
		/// </summary>
		internal int shapeCount;

		/// <summary>
		/// Number of drawings saved.
		/// </summary>
		internal int drawingCount;

		/// <summary>
		/// Takes the values of another map.
		/// </summary>
		internal void CopyFrom(UsageMap source)
		{
			this.nextShapeId = source.nextShapeId;
			this.shapeCount = source.shapeCount;
			this.drawingCount = source.drawingCount;
		}
	}
}
