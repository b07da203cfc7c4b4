/*
 * Paints a shape's fill and rectangular outline, then works out a label box inside the shape and
 * draws the label there. DrawBackground fills the shape bounds with a brush built from the style
 * and strokes a rectangle with the stroke's arrow heads switched off for the duration of the call.
 * Draw then shrinks the bounds by half the stroke width, moves or narrows them by the font spacing
 * according to the alignment, and applies the four GetMatrix margins. Finally it grows the box to
 * at least the font height and passes it to DrawLabel.
 */
using Graphics2;
using ShapeRendering5;
using Diagramming;
using System.Drawing;
namespace Effects
{
    class GuardedShapePainter : ShapeRenderer
    {
        internal GuardedShapePainter(RenderContext context, float insetTop, float insetRight, DiagramShape shape) : base(context, insetTop, insetRight, shape)
        {
        }

        /// <summary>
        /// Static, so it uses only the context and shape passed in. The fill is skipped when the
        /// style reports none, and the outline is skipped when the stroke is empty; each check is
        /// independent.
        /// </summary>
        private static void DrawBackground(RenderContext context, DiagramShape shape)
        {
            if (!shape.Style().GetIsNone())
            {
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddRectangle(shape.Bounds());
                Brush brush = App.Diagrams.Rendering.DiagramRenderer.CreatePathBrush(shape.Style(), path);
                context.iba(brush, shape.Bounds());
            }
            if (!shape.Stroke().IsEmpty())
            {
                // The arrow-head kinds are saved and set to None before the pen is built, so the
                // pen that outlines the rectangle carries no heads.
                bmz.ArrowHeadKind startKind = shape.Stroke().GetStartHead();
                bmz.ArrowHeadKind endKind = shape.Stroke().GetEndHead();
                shape.Stroke().SetStartHead(bmz.ArrowHeadKind.None);
                shape.Stroke().SetEndHead(bmz.ArrowHeadKind.None);
                Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(shape.Stroke());
                // When Width() is at most 1 the outline starts at the layout bounds' origin;
                // otherwise it starts at Left()/Top().
                if (shape.Stroke().Width() <= 1f)
                {
                    context.DrawRectangle(pen, shape.GetLayoutBounds().X, shape.GetLayoutBounds().Y, shape.Width(), shape.Height());
                }
                else
                {
                    context.DrawRectangle(pen, shape.Left(), shape.Top(), shape.Width(), shape.Height());
                }
                // Puts back the kinds saved above, so after the call the stroke reports the same
                // heads it had before.
                shape.Stroke().SetStartHead(startKind);
                shape.Stroke().SetEndHead(endKind);
            }
        }

        internal override void Draw()
        {
            // The background is painted first, so the label drawn at the end lands on top of the
            // fill and outline.
            GuardedShapePainter.DrawBackground(this.Graphics, this.Format);
            // Reset() runs after the background is painted and before any label geometry, only for
            // layer 1.
            if (this.Format.Layer() == 1)
            {
                this.Graphics.Reset();
            }
            RectangleF bounds = this.Format.Bounds();
            if (!this.Format.Stroke().IsEmpty())
            {
                // A negative Inflate moves every edge inward by half the stroke width. For
                // example, a width-4 stroke on a 100x50 box moves each edge in by 2, leaving 96x46
                // so the text stays inside the outline.
                bounds.Inflate(-((float)(this.Format.Stroke().Width() / 2f)), -((float)(this.Format.Stroke().Width() / 2f)));
            }
            float spacing = App.Diagrams.Rendering.DiagramRenderer.GetFontSpacing(this.Format.Font());
            // StartArrow is read as a text alignment. Left and LeftBottom move X right by the
            // spacing without narrowing the box, so the whole box shifts. Right and RightBottom
            // narrow the box from the right. Any other alignment leaves the box unchanged.
            switch (this.Format.StartArrow())
            {
                case Shapes8.TextAlignment.Left:
                case Shapes8.TextAlignment.LeftBottom:
                    bounds.X += spacing;
                    break;
                case Shapes8.TextAlignment.Right:
                case Shapes8.TextAlignment.RightBottom:
                    bounds.Width -= spacing;
                    break;
            }
            // Left and top margins only move the origin, while right and bottom reduce the size.
            // For example, margins 2, 3, 4, 5 on (10, 10, 100, 50) give (12, 13, 96, 45).
            bounds.X += (float)this.Format.GetMatrix().GetLeft();
            bounds.Y += (float)this.Format.GetMatrix().GetTop();
            bounds.Width -= (float)this.Format.GetMatrix().GetRight();
            bounds.Height -= (float)this.Format.GetMatrix().GetBottom();
            // Keeps the vertical center when growing the box. For example, a height of 10 with a
            // font height of 16 gives an offset of 3, so Y moves up by 3 and the height becomes
            // 16.
            if (bounds.Height < this.Format.Font().Height)
            {
                float offset = (this.Format.Font().Height - bounds.Height) / 2f;
                bounds = new RectangleF(bounds.X, bounds.Y - offset, bounds.Width, this.Format.Font().Height);
            }
            App.Diagrams.Rendering.DiagramRenderer.DrawLabel(this.Graphics, this.Format, bounds, this.Format.Text(), this.Format.Shadow(), this.Format.Font(), this.Format.Color(), this.Format.StartArrow(), this.Format.EndArrow());
        }
    }
}
