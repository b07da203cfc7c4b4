/*
 * Builds a closed trapezoid that uses the full box width on one horizontal edge and the middle 60%
 * of the width on the other. Format.ZOrder 1 or 4 puts the narrow edge at the bottom, and 2 or 3
 * puts it at the top. Any other value leaves all four points at (0,0).
 */
#region Using Directives

using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using ShapeRendering5;

#endregion

namespace TrapezoidShapes
{
    /// <summary>
    /// Provides a trapezoid shape.
    /// </summary>
    class TrapezoidPathBuilder : ShapeRenderer
    {
        #region Constructor

        internal TrapezoidPathBuilder(RenderContext context, float x, float y, DiagramShape shape)
            : base(context, x, y, shape) { }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Provides a GraphicsPath of a trapezoid, narrow at the top or at the bottom.
        /// </summary>
        /// <param name="boundingBox">Rectangle to build from</param>
        /// <returns>GraphicsPath for shape</returns>
        internal override GraphicsPath CreatePath(RectangleF boundingBox)
        {
            float x = boundingBox.X;
            float y = boundingBox.Y;
            float width = boundingBox.Width;
            float height = boundingBox.Height;
            PointF[] points = new PointF[4];
            switch (Format.ZOrder)
            {
                case 1:
                case 4:
                    points[0] = new PointF(x, y);
                    points[1] = new PointF(x + width, y);
                    // The narrow edge runs from 0.2 to 0.8 of the width. For width 100 that is
                    // x+20 to x+80, 60 units long.
                    points[2] = new PointF(x + 0.8f * width, y + height);
                    points[3] = new PointF(x + 0.2f * width, y + height);
                    break;
                case 2:
                case 3:
                    // The same insets apply at the top, with the full-width edge along the bottom.
                    points[0] = new PointF(x + width * 0.2f, y);
                    points[1] = new PointF(x + width * 0.8f, y);
                    points[2] = new PointF(x + width, y + height);
                    points[3] = new PointF(x, y + height);
                    break;
            }
            // AddPolygon closes the outline, so no CloseFigure call is needed.
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(points);
            return path;
        }
        #endregion
    }
}
