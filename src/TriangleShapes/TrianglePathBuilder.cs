using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using ShapeRendering5;
namespace TriangleShapes
{
    /// <summary>
    /// Provides a triangle pointing down
    /// </summary>
    class TrianglePathBuilder : ShapeRenderer
    {
        #region Constructor

        internal TrianglePathBuilder(RenderContext context, float x, float y, DiagramShape shape)
            : base(context, x, y, shape) { }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Provides GraphicsPath for a triangle pointing down
        /// </summary>
        /// <param name="boundingBox">Rectangle to build from</param>
        /// <returns>GraphicsPath for shape</returns>
        internal override GraphicsPath CreatePath(RectangleF boundingBox)
        {
            // Format.ZOrder is not read here, so the triangle always points down whatever the
            // orientation.
            float x = boundingBox.X;
            float y = boundingBox.Y;
            float width = boundingBox.Width;
            float height = boundingBox.Height;
            PointF[] points = new PointF[3];
            points[0] = new PointF(x, y);
            points[1] = new PointF(x + width, y);
            // The apex sits mid-width on the bottom edge; for width 60 that is x+30.
            points[2] = new PointF(x + width / 2, y + height);
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(points);
            return path;
        }

        #endregion
    }
}
