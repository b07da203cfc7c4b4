/*
 * Paints a shape's fill and outline, then positions and draws its label. The background step
 * matches GuardedShapePainter's. The label box differs in three ways: the font-height adjustment
 * comes before the spacing and margin steps, only the left and top margins are applied, and the
 * graphics context is never reset.
 */
using System.Drawing;
using Diagramming;
using Graphics2;
using ShapeRendering5;
using Fill;

namespace Painting
{
    class ShapePainter : ShapeRenderer
    {
        internal ShapePainter(RenderContext context, float insetTop, float insetRight, DiagramShape shape) : base(context, insetTop, insetRight, shape)
        {
        }

        /// <summary>
        /// An instance method, but it reads only its parameters. The fill and the outline are each
        /// skipped independently, when the style reports none or the stroke is empty.
        /// </summary>
        private void DrawBackground(RenderContext context, DiagramShape shape)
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
                // Heads are set to None while the outline pen is built and are restored from the
                // saved kinds afterward, leaving the stroke as it was.
                bmz.ArrowHeadKind startKind = shape.Stroke().GetStartHead();
                bmz.ArrowHeadKind endKind = shape.Stroke().GetEndHead();
                shape.Stroke().SetStartHead(bmz.ArrowHeadKind.None);
                shape.Stroke().SetEndHead(bmz.ArrowHeadKind.None);
                Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(shape.Stroke());
                // When Width() is at most 1 the outline starts at the layout bounds' origin; thicker
                // strokes start at Left()/Top(). The size is the same in both cases.
                if (shape.Stroke().Width() <= 1f)
                {
                    context.DrawRectangle(pen, shape.GetLayoutBounds().X, shape.GetLayoutBounds().Y, shape.Width(), shape.Height());
                }
                else
                {
                    context.DrawRectangle(pen, shape.Left(), shape.Top(), shape.Width(), shape.Height());
                }
                shape.Stroke().SetStartHead(startKind);
                shape.Stroke().SetEndHead(endKind);
            }
        }

        internal override void Draw()
        {
            this.DrawBackground(this.Graphics, this.Format);
            System.Drawing.RectangleF bounds = this.Format.Bounds();
            if (!this.Format.Stroke().IsEmpty())
            {
                // The stroke inset moves every edge in by half the stroke width, for example 1 per
                // side for a width-2 stroke.
                bounds.Inflate(-((float)(this.Format.Stroke().Width() / 2f)), -((float)(this.Format.Stroke().Width() / 2f)));
            }
            // This check runs before the spacing and margins, so it sees only the stroke-inset
            // box. For example, a height of 12 with a font height of 20 moves Y up by 4 and sets
            // the height to 20.
            if (bounds.Height < this.Format.Font().Height)
            {
                float offset = (this.Format.Font().Height - bounds.Height) / 2f;
                bounds = new RectangleF(bounds.X, bounds.Y - offset, bounds.Width, this.Format.Font().Height);
            }
            float spacing = App.Diagrams.Rendering.DiagramRenderer.GetFontSpacing(this.Format.Font());
            // Left alignments shift the whole box right by the spacing, and right alignments
            // narrow it; any other alignment leaves it unchanged.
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
            // The margins shift the box without resizing it. For example, a left margin of 5 on a
            // box at X 10 with width 100 moves its right edge from 110 to 115.
            bounds.X += (float)this.Format.GetMatrix().GetLeft();
            bounds.Y += (float)this.Format.GetMatrix().GetTop();
            App.Diagrams.Rendering.DiagramRenderer.DrawLabel(this.Graphics, this.Format, bounds, this.Format.Text(), this.Format.Shadow(), this.Format.Font(), this.Format.Color(), this.Format.StartArrow(), this.Format.EndArrow());
        }
    }
}
