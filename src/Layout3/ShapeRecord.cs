/*
 * Holds a shape anchor together with an integer depth, both directly assignable.
 */
using Anchors;

namespace Layout3
{
	internal class ShapeRecord
	{
		internal ShapeAnchor anchor;

		internal int depth;

		public ShapeRecord()
		{
		}
	}
}
