/*
 * Gives a diamond whose four corners sit at the midpoints of the edges of the box, and places the
 * shape's label inside it. GetOutline builds the closed path. DrawGlyph works out a smaller label
 * rectangle near the middle of the bounds and passes it to ShapeRenderer.DrawLabel.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Diamond2
{
	internal class DiamondPath : bjf.ShapeBase
	{
		internal DiamondPath(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
		{
		}

		internal override GraphicsPath GetOutline(RectangleF bounds)
		{
			// Only the size of bounds is used, and the corners are offset by ihn and iho. For
			// width 100, height 60, ihn 10 and iho 20, the corners are (60,20), (110,50), (60,80)
			// and (10,50).
			GraphicsPath graphicsPath = new GraphicsPath();
			PointF[] array = new PointF[4];
			array[0] = new PointF(bounds.Width / 2f + this.ihn, this.iho);
			array[1] = new PointF(bounds.Width + this.ihn, bounds.Height / 2f + this.iho);
			array[2] = new PointF(bounds.Width / 2f + this.ihn, bounds.Height + this.iho);
			array[3] = new PointF(this.ihn, bounds.Height / 2f + this.iho);
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[3]);
			graphicsPath.AddLine(array[3], array[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}

		internal override void DrawGlyph()
		{
			this.GraphicsCanvas.Reset();
			// The label box starts at the bounds origin with 47% of the width and 60% of the
			// height.
			RectangleF rect = new RectangleF(this.ShapeData.GetBounds().X, this.ShapeData.GetBounds().Y, this.ShapeData.GetBounds().Width * 0.47f, this.ShapeData.GetBounds().Height * 0.6f);
			if (!this.ShapeData.GetOutlineStyle().IsNone())
			{
				// A visible outline shrinks the box on every side by half the outline width, so
				// the text stays clear of the stroke.
				rect.Inflate(-(this.ShapeData.GetOutlineStyle().GetWidth() / 2f), -(this.ShapeData.GetOutlineStyle().GetWidth() / 2f));
			}
			float num = Diagram.Rendering2.ShapeRenderer.GetFontPadding(this.ShapeData.GetFont());
			// The font padding is taken off the right side for right alignments and off the left
			// side for left alignments.
			if (this.ShapeData.GetStartArrow() == Shapes8.TextAlignment.Right || this.ShapeData.GetStartArrow() == Shapes8.TextAlignment.BottomRight)
			{
				rect.Width -= num;
			}
			else if (this.ShapeData.GetStartArrow() == Shapes8.TextAlignment.Left || this.ShapeData.GetStartArrow() == Shapes8.TextAlignment.BottomLeft)
			{
				rect.X += num;
			}
			// Adding 26% of the width and 20% of the height centres the box, since 0.26 + 0.47/2 ≈
			// 0.5 and 0.2 + 0.6/2 = 0.5. The GetTooltip offsets are then added on top.
			rect.X += (float)this.ShapeData.GetTooltip().GetX() + 0.26f * this.ShapeData.GetWidth();
			rect.Y += (float)this.ShapeData.GetTooltip().GetY() + 0.2f * this.ShapeData.GetHeight();
			// A box shorter than one line of the font grows to the font height and keeps its
			// centre. For a height of 10 and a font height of 16, the offset is 3, Y moves up by 3
			// and the height becomes 16.
			if (rect.Height < this.ShapeData.GetFont().Height)
			{
				float offset = (this.ShapeData.GetFont().Height - rect.Height) / 2f;
				rect = new RectangleF(rect.X, rect.Y - offset, rect.Width, (float)this.ShapeData.GetFont().Height);
			}
			Diagram.Rendering2.ShapeRenderer.DrawLabel(this.GraphicsCanvas, this.ShapeData, rect, this.ShapeData.GetText(), this.ShapeData.GetFillStyle(), this.ShapeData.GetFont(), this.ShapeData.GetColor(), this.ShapeData.GetStartArrow(), this.ShapeData.GetEndArrow());
		}
	}
}
