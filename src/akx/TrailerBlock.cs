namespace akx
{
	/// <summary>
	/// The closing part of a drawing block, made on first request (ObjectBlock.Trailer) and
	/// otherwise absent: the solver container of the drawing as read, which the sheet writer puts
	/// back after the drawing's shapes.
	/// </summary>
	internal class TrailerBlock
	{
		/// <summary>
		/// The container with its 8-byte header; null when there is none.
		/// </summary>
		internal byte[] asuj;
	}
}
