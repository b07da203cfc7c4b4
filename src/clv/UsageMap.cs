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
		internal int asun;

		/// <summary>
		/// Number of shapes saved.
		/// </summary>
		internal int asuo;

		/// <summary>
		/// Number of drawings saved.
		/// </summary>
		internal int asup;

		/// <summary>
		/// Takes the values of another map.
		/// </summary>
		internal void asuq(UsageMap source)
		{
			this.asun = source.asun;
			this.asuo = source.asuo;
			this.asup = source.asup;
		}
	}
}
