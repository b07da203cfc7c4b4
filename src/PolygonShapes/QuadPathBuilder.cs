/*
 * Builds a closed four-point polygon that fills the box except for one corner, which is moved
 * along a vertical side. That side becomes 80% of the height while the opposite side stays full
 * height. Format.ZOrder picks the corner: 1 lowers the top-left, 2 raises the bottom-left, 3
 * raises the bottom-right and 4 lowers the top-right. Any other value leaves all four points at
 * (0,0).
 */
#region Using Directives

using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using ShapeRendering5;

#endregion

namespace PolygonShapes
{
    /// <summary>
    /// Provide a four-sided shape with one shortened side
    /// </summary>
    class QuadPathBuilder : ShapeRenderer
    {
        #region Constructor

        internal QuadPathBuilder(RenderContext context, float x, float y, DiagramShape shape)
            : base(context, x, y, shape) { }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Provide a GraphicsPath for a four-sided shape with one shortened side
        /// </summary>
        /// <param name="boundingBox">Rectangle to build from</param>
        /// <returns>GraphicsPath for shape</returns>
        internal override GraphicsPath CreatePath(RectangleF boundingBox)
        {
            float x = boundingBox.X;
            float y = boundingBox.Y;
            float width = boundingBox.Width;
            float height = boundingBox.Height;
            // In every case the points run clockwise from the top-left corner.
            PointF[] points = new PointF[4];

            switch (Format.ZOrder)
            {
                case 1:
                    // For a height of 50, the left side runs from y+10 to y+50, 40 units long, and
                    // the top edge slopes up toward the right.
                    points[0] = new PointF(x, y + 0.2f * height);
                    points[1] = new PointF(x + width, y);
                    points[2] = new PointF(x + width, y + height);
                    points[3] = new PointF(x, y + height);
                    break;
                case 2:
                    points[0] = new PointF(x, y);
                    points[1] = new PointF(x + width, y);
                    points[2] = new PointF(x + width, y + height);
                    points[3] = new PointF(x, y + 0.8f * height);
                    break;
                case 3:
                    points[0] = new PointF(x, y);
                    points[1] = new PointF(x + width, y);
                    points[2] = new PointF(x + width, y + 0.8f * height);
                    points[3] = new PointF(x, y + height);
                    break;
                case 4:
                    points[0] = new PointF(x, y);
                    points[1] = new PointF(x + width, y + 0.2f * height);
                    points[2] = new PointF(x + width, y + height);
                    points[3] = new PointF(x, y + height);
                    break;
            }
            // AddPolygon closes the figure by itself, so no CloseFigure call follows.
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(points);
            return path;
        }

        #endregion
    }
}
