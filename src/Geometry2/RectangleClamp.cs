using System.Drawing;

namespace Geometry2
{
    /// <summary>
    /// Extended methods on RectangleF and PointF.
    /// </summary>
    internal struct RectangleClamp
    {
        #region Internal

        /// <summary>
        /// Modifies the X and Right, Y and Bottom of a rectangle to contain a point.
        /// Point can have any of the four positions relatively to the rectangle.
        /// </summary>
        /// <param name="rect">Rectangle you wish to modify.</param>
        /// <param name="point">Point you wish to reside inside of it.</param>
        public static void IncludePoint(ref RectangleF rect, PointF point)
        {
            // Each axis is widened on its own, so a point beyond a corner grows both width and
            // height.
            IncludeHorizontal(ref rect, point.X);
            IncludeVertical(ref rect, point.Y);
        }

        /// <summary>
        /// Modifies the X and Right of a rectangle to contain a float.
        /// </summary>
        /// <param name="rect">Rectangle you wish to modify.</param>
        /// <param name="x">Float you wish to reside inside of it.</param>
        public static void IncludeHorizontal(ref RectangleF rect, float x)
        {
            // Right has to be read before X moves, so that the right edge stays put. With X=10 and
            // Width=20, x=5 gives Width 25 and X 5. A point on an edge changes nothing.
            if (x < rect.X)
            {
                rect.Width = rect.Right - x;
                rect.X = x;
            }
            else if (x > rect.Right) rect.Width = x - rect.X;
        }

        /// <summary>
        /// Modifies the Y and Bottom of a rectangle to contain a float.
        /// </summary>
        /// <param name="rect">Rectangle you wish to modify.</param>
        /// <param name="y">Float you wish to reside inside of it.</param>
        public static void IncludeVertical(ref RectangleF rect, float y)
        {
            // Bottom has to be read before Y moves, so that the bottom edge stays put. A point
            // already inside, or on an edge, changes nothing.
            if (y < rect.Y)
            {
                rect.Height = rect.Bottom - y;
                rect.Y = y;
            }
            else if (y > rect.Bottom) rect.Height = y - rect.Y;
        }

        #endregion Internal
    }
}
