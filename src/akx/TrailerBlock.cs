namespace akx
{
	/// <summary>
	/// The closing part of a drawing block, made on first request (ObjectBlock.Trailer) and
	/// otherwise absent.
	/// </summary>
	internal class TrailerBlock
	{
	}
}
