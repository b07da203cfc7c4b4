/// <summary>
/// Hatch of a metafile brush (HS_*); the values are those of System.Drawing.Drawing2D.HatchStyle.
/// </summary>
internal enum HatchCode
{
	Horizontal = 0,
	Vertical = 1,
	ForwardDiagonal = 2,
	BackwardDiagonal = 3,
	Cross = 4,
	DiagonalCross = 5
}
