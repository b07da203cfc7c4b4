/*
 * Paints a lying cylinder into the shape's bounds at ihn, iho: a full ellipse in the right third
 * as the end cap, and a body made from ellipse halves joined by top and bottom lines. Fill and
 * outline are each skipped when their style reports IsNone. Anti-aliasing is on throughout and the
 * earlier smoothing mode is restored after the base glyph.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Pill
{
	internal class PillIconPainter : bjf.ShapeBase
	{
		internal PillIconPainter(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
		{
		}

		internal override void Paint()
		{
			float x = this.ihn;
			float y = this.iho;
			RectangleF rectangleF = this.ShapeData.GetBounds();
			float width = rectangleF.Width;
			rectangleF = this.ShapeData.GetBounds();
			float height = rectangleF.Height;
			RectangleF rect = new RectangleF(x, y, width, height);
			SmoothingMode smoothingMode = this.GraphicsCanvas.imethod_54();
			this.GraphicsCanvas.imethod_55(SmoothingMode.AntiAlias);
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(rect);
			Brush brush = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(this.ShapeData.GetLineStyle(), graphicsPath);
			Pen pen = Diagram.Rendering2.ShapeRenderer.CreatePen(this.ShapeData.GetOutlineStyle());
			if (!this.ShapeData.GetLineStyle().IsNone())
			{
				// Each ellipse is one third of the width. For width 90 the cap spans x+60 to x+90,
				// and the top and bottom lines run from x+15 to x+75.
				this.GraphicsCanvas.FillEllipse(brush, x + 2f * width / 3f, y, width / 3f, height);
				GraphicsPath graphicsPath2 = new GraphicsPath();
				// Both arcs sweep 90 to 270 degrees, the left half of their ellipse. The cap's
				// left half becomes the inner edge of the body, and the left ellipse's half closes
				// the far end.
				graphicsPath2.AddArc(x + 2f * width / 3f, y, width / 3f, height, 90f, 180f);
				graphicsPath2.AddLine(x + 5f * width / 6f, y + height, x + width / 6f, y + height);
				graphicsPath2.AddArc(x, y, width / 3f, height, 90f, 180f);
				graphicsPath2.AddLine(x + width / 6f, y, x + 5f * width / 6f, y);
				graphicsPath2.CloseFigure();
				this.GraphicsCanvas.FillPath(brush, graphicsPath2);
			}
			if (!this.ShapeData.GetOutlineStyle().IsNone())
			{
				// The outline draws the full cap ellipse first, then the same two half-arcs and
				// two lines as the fill path.
				this.GraphicsCanvas.imethod_10(pen, x + 2f * width / 3f, y, width / 3f, height);
				this.GraphicsCanvas.imethod_5(pen, x + 2f * width / 3f, y, width / 3f, height, 90f, 180f);
				this.GraphicsCanvas.imethod_16(pen, x + 5f * width / 6f, y + height, x + width / 6f, y + height);
				this.GraphicsCanvas.imethod_5(pen, x, y, width / 3f, height, 90f, 180f);
				this.GraphicsCanvas.imethod_16(pen, x + width / 6f, y, x + 5f * width / 6f, y);
			}
			base.DrawGlyph();
			this.GraphicsCanvas.imethod_55(smoothingMode);
		}
	}
}
