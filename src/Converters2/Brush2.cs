namespace Converters2
{
	/// <summary>
	/// Border brush of a sheet's header and footer, 0 to 2 as the converter reads and writes them; None (0)
	/// writes no border.
	/// </summary>
	public enum Brush2
	{
		None = 0,
		Solid = 1,
	}
}
