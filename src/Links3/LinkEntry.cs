/*
 * Pairs a point built from x and y with a weight taken from height.
 */
using Points;

namespace Links3
{
	internal class LinkEntry
	{
		public PointPair Point;

		public long Weight;

		public LinkEntry(long x, long y, long height)
		{
			this.Point = new PointPair(x, y);
			this.Weight = height;
		}
	}
}
