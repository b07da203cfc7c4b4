/*
 * Renders a badge-like shape as a closed 28-point polygon whose vertices are fixed fractions of
 * the bounds, and places its label in a smaller box inside that outline. CreatePath returns the
 * outline for the base renderer. DrawText builds the label box from the format's layout bounds,
 * the stroke width, the alignment returned by StartArrow and the format matrix offset, then hands
 * everything to DiagramRenderer.DrawLabel.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;
using Diagramming;
using Graphics2;
using ShapeRendering5;
using Shapes8;

namespace Drawing.Shapes.Badge
{
    class BadgeShape : ShapeRenderer
    {
        internal BadgeShape(RenderContext context, float x, float y, DiagramShape shape)
            : base(context, x, y, shape)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            float X = bounds.X;
            float Y = bounds.Y;
            float Width = bounds.Width;
            float Height = bounds.Height;
            // Each vertex is X plus a fraction of Width and Y plus a fraction of Height, so the
            // outline scales with the box. The 7th, 11th, 23rd and 27th points sit on the top,
            // right, bottom and left edges, so the polygon spans the bounds exactly. AddPolygon
            // closes the figure back to the first point.
            PointF[] points = new PointF[]
            {
                new PointF(X + (0.0557f * Width), Y + (0.3832f * Height)), new PointF(X + (0.2516f * Width), Y + (0.3641f * Height)), new PointF(X + (0.2103f * Width), Y + (0.1712f * Height)), new PointF(X + (0.3979f * Width), Y + (0.2962f * Height)), new PointF(X + (0.4516f * Width), Y + (0.0898f * Height)), new PointF(X + (0.532f * Width), Y + (0.2038f * Height)), new PointF(X + (0.6866f * Width), Y), new PointF(X + (0.6742f * Width), Y + (0.269f * Height)),
                new PointF(X + (0.8351f * Width), Y + (0.1495f * Height)), new PointF(X + (0.7588f * Width), Y + (0.3044f * Height)), new PointF(X + Width, Y + (0.3098f * Height)), new PointF(X + (0.7876f * Width), Y + (0.4375f * Height)), new PointF(X + (0.8474f * Width), Y + (0.5245f * Height)), new PointF(X + (0.7588f * Width), Y + (0.5734f * Height)), new PointF(X + (0.8742f * Width), Y + (0.7228f * Height)), new PointF(X + (0.6784f * Width), Y + (0.6658f * Height)),
                new PointF(X + (0.6928f * Width), Y + (0.8043f * Height)), new PointF(X + (0.5649f * Width), Y + (0.7391f * Height)), new PointF(X + (0.5402f * Width), Y + (0.875f * Height)), new PointF(X + (0.4598f * Width), Y + (0.8043f * Height)), new PointF(X + (0.4062f * Width), Y + (0.913f * Height)), new PointF(X + (0.3505f * Width), Y + (0.8397f * Height)), new PointF(X + (0.2287f * Width), Y + Height), new PointF(X + (0.2247f * Width), Y + (0.8451f * Height)),
                new PointF(X + (0.0619f * Width), Y + (0.8261f * Height)), new PointF(X + (0.1567f * Width), Y + (0.712f * Height)), new PointF(X, Y + (0.5978f * Height)), new PointF(X + (0.1835f * Width), Y + (0.538f * Height))
            };
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(points);
            return path;
        }

        internal override void DrawText()
        {
            // The label box starts 28% across and 36% down the layout bounds and is 37% wide and
            // 40% tall. For layout bounds of 100 by 50 at the origin it is (28, 18, 37, 20).
            RectangleF textBounds = new RectangleF(Format.GetLayoutBounds().X + Format.GetLayoutBounds().Width * 0.28f, Format.GetLayoutBounds().Y + Format.GetLayoutBounds().Height * 0.36f, Format.GetLayoutBounds().Width * 0.37f, Format.GetLayoutBounds().Height * 0.4f);
            if (!Format.Stroke().IsEmpty())
            {
                // This shrinks each side by half of Format.Stroke().Width(); with Width 4, a 37-wide
                // area becomes 33.
                textBounds.Inflate(-(Format.Stroke().Width() / 2f), -(Format.Stroke().Width() / 2f));
            }
            float spacing = DiagramRenderer.GetFontSpacing(Format.Font());
            // Left-aligned text moves the box right by the font spacing without narrowing it, so
            // its right edge moves too. Right-aligned text keeps X and trims the width instead.
            // Other alignments leave the box as it is.
            switch (Format.StartArrow())
            {
                case TextAlignment.Left:
                case TextAlignment.BottomLeft:
                    textBounds.X += spacing;
                    break;

                case TextAlignment.Right:
                case TextAlignment.BottomRight:
                    textBounds.Width -= spacing;
                    break;
            }
            // The matrix offset is added last, after the stroke and alignment adjustments, so it
            // moves the final box without resizing it.
            textBounds.X += (float)Format.GetMatrix().GetLeft();
            textBounds.Y += (float)Format.GetMatrix().GetTop();
            DiagramRenderer.DrawLabel(Graphics, Format, textBounds, Format.Text(), Format.Shadow(), Format.Font(), Format.Color(), Format.StartArrow(), Format.EndArrow());
        }
    }
}
