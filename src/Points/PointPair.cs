/*
 * Holds a mutable pair of long values, X and Y.
 */
namespace Points
{
    internal class PointPair
    {
        public long X;
        public long Y;
        public PointPair(long x, long y)
        {
            X = x;
            Y = y;
        }
    }
}
