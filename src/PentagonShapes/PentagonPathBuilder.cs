using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using ShapeRendering5;
namespace PentagonShapes
{
    /// <summary>
    /// Provides a pentagon with its point at the top or at the bottom.
    /// </summary>
    class PentagonPathBuilder : ShapeRenderer
    {
        #region Constructor

        internal PentagonPathBuilder(RenderContext context, float x, float y, DiagramShape shape)
            : base(context, x, y, shape) { }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Provides GraphicsPath for a pentagon
        /// with its point at the top or at the bottom.
        /// </summary>
        /// <param name="boundingBox">Rectangle to build from</param>
        /// <returns>GraphicsPath for shape</returns>
        internal override GraphicsPath CreatePath(RectangleF boundingBox)
        {
            float x = boundingBox.X;
            float y = boundingBox.Y;
            float width = boundingBox.Width;
            float height = boundingBox.Height;
            PointF[] points = new PointF[5];
            // 1 and 4 put the point at the bottom, 2 and 3 at the top; other values leave all
            // points at (0,0).
            switch (Format.ZOrder)
            {
                case 1:
                case 4:
                    points[0] = new PointF(x, y);
                    points[1] = new PointF(x + width, y);
                    // The sides take 0.8 × height and the point the rest: for height 50 the point
                    // lies 10 beyond the shoulders, at mid-width.
                    points[2] = new PointF(x + width, y + 0.8f * height);
                    points[3] = new PointF(x + width * 0.5f, y + height);
                    points[4] = new PointF(x, y + 0.8f * height);
                    break;
                case 2:
                case 3:
                    points[0] = new PointF(x, y + 0.2f * height);
                    points[1] = new PointF(x + width * 0.5f, y);
                    points[2] = new PointF(x + width, y + 0.2f * height);
                    points[3] = new PointF(x + width, y + height);
                    points[4] = new PointF(x, y + height);
                    break;
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(points);
            return path;
        }
        #endregion
    }
}
