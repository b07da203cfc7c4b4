/*
 * Builds a closed four-sided flag outline in which either the top or the bottom edge is a cubic
 * Bezier instead of a straight line. Format.ZOrder picks the variant: 1 and 4 curve the bottom
 * edge, 2 and 3 curve the top edge, and each pair are left-to-right mirror images. A value outside
 * 1 to 4 adds no segments.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace FlagShapes
{
    /// <summary>
    /// Provides a flag with one curved edge
    /// </summary>
    class CurvedFlagPathBuilder : ShapeRenderer
    {
        #region Constructor

        internal CurvedFlagPathBuilder(RenderContext context, float x, float y, DiagramShape shape)
            : base(context, x, y, shape) { }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Provides GraphicsPath for a flag with one curved edge
        /// </summary>
        /// <param name="boundingBox">Rectangle to build from</param>
        /// <returns>GraphicsPath for shape</returns>
        internal override GraphicsPath CreatePath(RectangleF boundingBox)
        {
            float x = boundingBox.X;
            float y = boundingBox.Y;
            float width = boundingBox.Width;
            float height = boundingBox.Height;
            GraphicsPath path = new GraphicsPath();
            PointF[] points = new PointF[4];
            PointF control1;
            PointF control2;
            switch (Format.ZOrder)
            {
                // This case curves the bottom. The right side ends at 0.8 of the height and the
                // left side at 0.93. With controls at 0.8 and then 1.13, the midpoint of the curve
                // lies at 0.94 of the height, from (0.8 + 2.4 + 3.39 + 0.93) / 8.
                case 1:
                    points[0] = new PointF(x, y);
                    points[1] = new PointF(x + width, y);
                    points[2] = new PointF(x + width, y + 0.8f * height);
                    points[3] = new PointF(x, y + 0.93f * height);
                    control1 = new PointF(x + width / 2, y + height * 1.13f);
                    control2 = new PointF(x + width / 2, y + 0.8f * height);
                    path.AddLine(points[0], points[1]);
                    path.AddLine(points[1], points[2]);
                    path.AddBezier(points[2], control2, control1, points[3]);
                    path.AddLine(points[3], points[0]);
                    break;
                // This case curves the top. The left side starts at 0.07 of the height and the
                // right side at 0.2. The first control point lies above the box at -0.13, and the
                // curve's midpoint lands at 0.06 of the height, from (0.07 - 0.39 + 0.6 + 0.2) /
                // 8.
                case 2:
                    points[0] = new PointF(x, y + height * 0.07f);
                    points[1] = new PointF(x + width, y + height * 0.2f);
                    points[2] = new PointF(x + width, y + height);
                    points[3] = new PointF(x, y + height);
                    control1 = new PointF(x + width / 2, y - height * 0.13f);
                    control2 = new PointF(x + width / 2, y + 0.2f * height);
                    path.AddBezier(points[0], control1, control2, points[1]);
                    path.AddLine(points[1], points[2]);
                    path.AddLine(points[2], points[3]);
                    path.AddLine(points[3], points[0]);
                    break;
                // This mirrors case 2: the end heights swap and the controls are passed in reverse
                // order, so the curve is the same shape flipped left to right.
                case 3:
                    points[0] = new PointF(x, y + height * 0.2f);
                    points[1] = new PointF(x + width, y + height * 0.07f);
                    points[2] = new PointF(x + width, y + height);
                    points[3] = new PointF(x, y + height);
                    control1 = new PointF(x + width / 2, y - height * 0.13f);
                    control2 = new PointF(x + width / 2, y + 0.2f * height);
                    path.AddBezier(points[0], control2, control1, points[1]);
                    path.AddLine(points[1], points[2]);
                    path.AddLine(points[2], points[3]);
                    path.AddLine(points[3], points[0]);
                    break;
                // This mirrors case 1: the right side now reaches 0.93 and the left side 0.8, and
                // the controls are passed as 1.13 then 0.8 because the curve runs from right to
                // left.
                case 4:
                    points[0] = new PointF(x, y);
                    points[1] = new PointF(x + width, y);
                    points[2] = new PointF(x + width, y + 0.93f * height);
                    points[3] = new PointF(x, y + 0.8f * height);
                    control1 = new PointF(x + width / 2, y + height * 1.13f);
                    control2 = new PointF(x + width / 2, y + 0.8f * height);
                    path.AddLine(points[0], points[1]);
                    path.AddLine(points[1], points[2]);
                    path.AddBezier(points[2], control1, control2, points[3]);
                    path.AddLine(points[3], points[0]);
                    break;
            }
            // Closing joins the last point back to the first, so the outline is a single closed
            // figure.
            path.CloseFigure();
            return path;
        }
        #endregion
    }
}
