namespace Indexing4 
{
	/// <summary>
	/// Gives access to the adjust values of a shape renderer by index.
	/// </summary>
	internal sealed class ValueIndexer
	{
		#region	Auxillary Members
		readonly Rendering2.ShapeRenderer    renderer;
		internal ValueIndexer(Rendering2.ShapeRenderer ch)
		{
			renderer = ch;
		}

		#endregion
		/// <summary>
		/// Reads the renderer's own array, so later edits to adjustValues show here. An n outside
		/// the array throws.
		/// </summary>
		public int GetAdjustValue(int n) => renderer.adjustValues[n];
	}
}
