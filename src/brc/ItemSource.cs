namespace brc
{
	/// <summary>
	/// The archive operation an ItemEventArgs reports on. The event data only carries it; no
	/// member of it is named in this library.
	/// </summary>
	internal enum ItemSource
	{
	}
}
