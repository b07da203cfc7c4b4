namespace Swatches
{
	/// <summary>
	/// Flags byte of a metafile palette entry (reserved for animation, explicit palette index,
	/// do not match to an existing entry).
	/// </summary>
	[System.Flags]
	internal enum PaletteFlags : byte
	{
		None = 0,
		Reserved = 1,
		Explicit = 2,
		NoCollapse = 4,
	}
}
