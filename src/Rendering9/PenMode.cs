namespace Rendering9 {
	/// <summary>
	/// How a metafile pen paints its line: in its colour, with a hatch, with a bitmap, or not at all.
	/// </summary>
	internal enum PenMode {
		Solid = 0,
		Hatched = 1,
		Textured = 2,
		None = 3
	}
}
