/*
 * Draws a shape as antialiased outline paths built by ShapeBuilder from one path segment, and then
 * draws the shape's text. The drawing rectangle takes its size from the shape bounds and its
 * origin from either the negated label position or the text insets.
 */
using System.Drawing.Drawing2D;
using Rendering5;
using Graphics2;
using ShapeRendering5;
using NamedValues;
using System.Drawing;
using Operations;
using PathSegments;
using PathEngine;
using bpd;
using bho;
using Links3;
using Styles;
using Points;
using cld;
using Diagramming;

namespace Rendering5
{
    class RectangleRenderer : ShapeRenderer
    {
        internal RectangleRenderer(RenderContext context, float insetTop, float insetRight, DiagramShape shape) : base(context, insetTop, insetRight, shape)
        {
        }

        internal override void Draw()
        {
            // The builder gets no named values or operations and one segment with three point
            // kinds. The long values in that segment also make up the two PointPairs passed to the
            // builder.
            NamedValue[] values = new NamedValue[]{};
            OperationRule[] operations = new OperationRule[]{};
            PathSegment[] segments = new PathSegment[]
            {
                new PathSegment(
                    new PointKind[]
                    {
                        PointKind.MoveTo,
                        PointKind.LineTo,
                        PointKind.LineTo
                    },
                    new long[]
                    {
                        -27273042329608L,
                        -27273042329609L,
                        -27273042329610L,
                        -27273042329609L,
                        -27273042329610L,
                        -27273042329611L
                    },
                    0L,
                    0L,
                    PathFillMode.Normal,
                    true,
                    true)
            };

            ShapeBuilder builder = new ShapeBuilder(values, operations, null, null, segments, new PointPair(-27273042329608L, -27273042329609L), new PointPair(-27273042329610L, -27273042329611L));
            builder.ApplySource(RenderQuality.Default);

            float x = 0;
            float y = 0;
            // When the shape is neither portrait nor selected, the origin is the label position
            // negated, for example a label at (30, 40) gives (-30, -40). Otherwise TextInsetTop
            // becomes x and TextInsetRight becomes y.
            if (base.Format.IsPortrait == false && base.Format.IsSelected == false)
            {
                x = -base.Format.GetLabelBounds().X;
                y = -base.Format.GetLabelBounds().Y;
            }
            else
            {
                x = base.TextInsetTop;
                y = base.TextInsetRight;
            }
            float width = base.Format.Bounds().Width;
            float height = base.Format.Bounds().Height;
            System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(x, y, width, height);
            // The value from imethod_54 is kept and handed back to imethod_55 after the text is
            // drawn; between those two calls imethod_55 has set AntiAlias.
            System.Drawing.Drawing2D.SmoothingMode previousSmoothingMode = base.Graphics.imethod_54();
            base.Graphics.imethod_55(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            graphicsPath.AddRectangle(rectangle);
            App.Diagrams.Rendering.DiagramRenderer.CreatePathBrush(base.Format.Style(), graphicsPath);
            Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(base.Format.Stroke());
            // The builder fits its paths to the rectangle's position and size. An empty result
            // ends the method without drawing any text.
            System.Drawing.Drawing2D.GraphicsPath[] graphicsPaths = builder.BuildPaths(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            int pathCount = graphicsPaths.Length;
            if (pathCount == 0)
            {
                return;
            }
            // Every path is stroked with the same pen, and only when the stroke is not empty.
            for (int k = 0; k < pathCount; k++)
            {
                if (!base.Format.Stroke().IsEmpty())
                {
                    base.Graphics.imethod_18(pen, graphicsPaths[k]);
                }
            }
            // The text is drawn after the paths, so it sits on top of the outline.
            base.DrawText();
            base.Graphics.imethod_55(previousSmoothingMode);
        }
    }
}
