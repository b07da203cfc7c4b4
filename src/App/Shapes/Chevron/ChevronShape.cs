/*
 * Builds the outline of a six-point arrow-like polygon, with a pointed end and a notched end, and
 * places its label. BuildOutline reads the first selected option's value as a fraction of 21600,
 * turns it into a horizontal inset dx, and picks the pointing direction from ShapeData.index.
 * ArrangeLabel shrinks the bounds by half the outline width and, for left or right alignment, by a
 * margin plus font padding before drawing the text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ayg;
using bjf;

namespace App.Shapes.Chevron
{
    internal class ChevronShape : ShapeBase
    {
        internal ChevronShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape)
            : base(context, x, y, shape) { }

        /// <summary>
        /// Only the first option is read, whatever the option count. dx is the part of the width
        /// not covered by that fraction: with width 100 and no options, dx = 100 - 73.44 = 26.56,
        /// so the tip's shoulder points and the notch point each sit 26.56 in from their edges.
        /// </summary>
        internal override GraphicsPath BuildOutline(RectangleF rect)
        {
            float left = rect.X;
            float top = rect.Y;
            float width = rect.Width;
            float height = rect.Height;
            float dx = 0f;
            if (ShapeData.selection.Options.Count > 0)
                dx = width - width * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Options[0]).GetValue()) / 21600f);
            else
                dx = width - width * 0.7343981f;
            GraphicsPath graphicsPath = new GraphicsPath();
            PointF[] array = new PointF[6];
            // Indexes 1 and 2 put the tip on the right, 3 and 4 put it on the left; any other
            // index returns an empty path.
            switch (ShapeData.index)
            {
                case 1:
                case 2:
                    array[0] = new PointF(left, top);
                    array[1] = new PointF(left + width - dx, top);
                    array[2] = new PointF(left + width, top + height / 2f);
                    array[3] = new PointF(left + width - dx, top + height);
                    array[4] = new PointF(left, top + height);
                    array[5] = new PointF(left + dx, top + height / 2f);
                    graphicsPath.AddPolygon(array);
                    break;
                // The mirrored form is built from six separate AddLine calls, the last one leading
                // back to array[0].
                case 3:
                case 4:
                    array[0] = new PointF(left + width, top);
                    array[1] = new PointF(left + dx, top);
                    array[2] = new PointF(left, top + height / 2f);
                    array[3] = new PointF(left + dx, top + height);
                    array[4] = new PointF(left + width, top + height);
                    array[5] = new PointF(left + width - dx, top + height / 2f);
                    graphicsPath.AddLine(array[0], array[1]);
                    graphicsPath.AddLine(array[1], array[2]);
                    graphicsPath.AddLine(array[2], array[3]);
                    graphicsPath.AddLine(array[3], array[4]);
                    graphicsPath.AddLine(array[4], array[5]);
                    graphicsPath.AddLine(array[5], array[0]);
                    break;
            }
            return graphicsPath;
        }

        /// <summary>
        /// Draws the label inside a text rectangle derived from the shape bounds rather than from
        /// the outline path.
        /// </summary>
        internal override void ArrangeLabel()
        {
            this.GraphicsCanvas.Reset();
            RectangleF rectangleFLine = this.ShapeData.GetBounds();
            // With an outline present, the rectangle shrinks by half the line width on every side;
            // a width of 4 takes 2 units off each side.
            if (!this.ShapeData.GetOutlineStyle().IsEmpty())
            {
                rectangleFLine.Inflate(
                    -this.ShapeData.GetOutlineStyle().GetWidth() / 2f,
                    -this.ShapeData.GetOutlineStyle().GetWidth() / 2f);
            }

            // A second, undeflated copy of the bounds, so the margin is a ninth of the full width:
            // a width of 90 gives 10.
            RectangleF bounds = this.ShapeData.GetBounds();
            float margin = bounds.Width / 9f;
            float padding = Diagram.Rendering2.ShapeRenderer.GetFontPadding(this.ShapeData.GetFont());
            // Left alignment reduces the width. Right alignment moves X and reduces the width by
            // the same amount, so the rectangle shrinks from the left.
            switch (this.ShapeData.GetStartArrow())
            {
                case Shapes8.TextAlignment.Left:
                case Shapes8.TextAlignment.LeftJustified:
                    rectangleFLine.Width -= padding + margin;
                    break;
                case Shapes8.TextAlignment.Right:
                case Shapes8.TextAlignment.RightJustified:
                    rectangleFLine.X += padding + margin;
                    rectangleFLine.Width -= padding + margin;
                    break;
            }
            // Alignments not listed, such as centered, reach this call with the rectangle deflated
            // only for the outline; the alignment and the end-arrow value are passed through as
            // well.
            Diagram.Rendering2.ShapeRenderer.DrawLabel(
                this.GraphicsCanvas,
                this.ShapeData,
                rectangleFLine,
                this.ShapeData.GetText(),
                this.ShapeData.GetFillStyle(),
                this.ShapeData.GetFont(),
                this.ShapeData.GetColor(),
                this.ShapeData.GetStartArrow(),
                this.ShapeData.GetEndArrow());
        }
    }
}
