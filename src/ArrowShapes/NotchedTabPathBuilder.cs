/*
 * Builds the closed outline of a horizontal tab with one end rounded as a half ellipse and the
 * other end pointed, and returns it as a GraphicsPath. Format.ZOrder picks the rounded end: 1 and
 * 2 round the right end, 3 and 4 round the left end. Any other value adds no segments before the
 * figure is closed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace ArrowShapes
{
    /// <summary>
    /// Provides a tab with one round end and one pointed end.
    /// </summary>
    class NotchedTabPathBuilder : ShapeRenderer
    {
        #region Constructor

        internal NotchedTabPathBuilder(RenderContext context, float x, float y, DiagramShape shape)
            : base(context, x, y, shape) { }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Provide a GraphicsPath of a tab with one round end and one pointed end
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

            switch (Format.ZOrder)
            {
                case 1:
                case 2:
                    // The half ellipse sits in the right third of the box. It starts at 270
                    // degrees (the top) and sweeps 180 clockwise, so it ends at the bottom, where
                    // the next edge begins. For width 120 and height 60 the arc spans x+80 to
                    // x+120, and the straight edges run from x+20 to x+100.
                    path.AddArc(x + 2 * width / 3, y, width / 3, height, 270, 180);
                    path.AddLine(x + 5 * width / 6, y + height, x + width / 6, y + height);
                    // The bottom and top edges meet at the left tip at mid-height, (x, y+30) in
                    // that example.
                    path.AddLine(x + width / 6, y + height, x, y + height / 2);
                    path.AddLine(x, y + height / 2, x + width / 6, y);
                    path.AddLine(x + 1 * width / 6, y, x + 5 * width / 6, y);
                    break;
                case 3:
                case 4:
                    // This is the mirror image: the arc runs from 90 degrees (the bottom) through
                    // the leftmost point to the top, and the tip moves to (x+width, y+height/2).
                    path.AddArc(x, y, width / 3, height, 90, 180);
                    path.AddLine(x + 1 * width / 6, y, x + 5 * width / 6, y);
                    path.AddLine(x + 5 * width / 6, y, x + width, y + height / 2);
                    path.AddLine(x + width, y + height / 2, x + 5 * width / 6, y + height);
                    path.AddLine(x + 5 * width / 6, y + height, x + 1 * width / 6, y + height);
                    break;
            }
            path.CloseFigure();

            return path;
        }

        #endregion
    }
}
