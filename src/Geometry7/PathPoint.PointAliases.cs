namespace Geometry7
{
	internal partial struct PathPoint
	{
		// The arc and curve builders read and set the four points under these names.
	}
}
