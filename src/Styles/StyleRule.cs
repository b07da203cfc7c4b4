/*
 * Stores a visibility switch, four limits, two maximum sizes and an origin point; the constructor
 * copies every argument unchanged.
 */
using Points;

namespace Styles
{
    internal class StyleRule
    {
        public bool Visible;
        public long LeftLimit;
        public long RightLimit;
        public long TopLimit;
        public long BottomLimit;
        public long MaxWidth;
        public long MaxHeight;
        public PointPair Origin;

        public StyleRule(bool visible, long leftLimit, long rightLimit, long topLimit, long bottomLimit, 
            long maxWidth, long maxHeight, long originX, long originY)
        {
            Visible = visible;
            LeftLimit = leftLimit;
            RightLimit = rightLimit;
            TopLimit = topLimit;
            BottomLimit = bottomLimit;
            MaxWidth = maxWidth;
            MaxHeight = maxHeight;
            Origin = new PointPair(originX, originY);
        }
    }
}
