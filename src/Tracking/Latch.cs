namespace Tracking
{
	/// <summary>
	/// An object a caller hands to the load options (ExportOptions.SetBorderStyle) and reads back
	/// with GetBorderStyle. The loader keeps it only; no member of it is called in this library.
	/// </summary>
	public class Latch
	{
	}
}
