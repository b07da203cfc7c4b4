/*
 * Paints a grid into the shape's bounds at ihn, iho: a filled rectangle, its border, and one
 * vertical and one horizontal line an eighth of the way in. Drawing is anti-aliased and the
 * earlier smoothing mode is restored after the base glyph.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Grid
{
	internal class GridIconPainter : bjf.ShapeBase
	{
		internal GridIconPainter(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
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
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(rect);
			// The brush is built from a path covering the whole bounds rectangle.
			Brush brush = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(this.ShapeData.GetLineStyle(), graphicsPath);
			SmoothingMode smoothingMode = this.GraphicsCanvas.imethod_54();
			this.GraphicsCanvas.imethod_55(SmoothingMode.AntiAlias);
			Pen pen = Diagram.Rendering2.ShapeRenderer.CreatePen(this.ShapeData.GetOutlineStyle());
			if (!this.ShapeData.GetLineStyle().IsNone())
			{
				this.GraphicsCanvas.iba(brush, rect);
			}
			if (!this.ShapeData.GetOutlineStyle().IsNone())
			{
				this.GraphicsCanvas.DrawRectangle(pen, x, y, width, height);
				// The dividers sit at one eighth of each side, for example 10 units in for a width
				// of 80. They mark off a narrow first column and a narrow first row.
				this.GraphicsCanvas.imethod_16(pen, x + width / 8f, y, x + width / 8f, y + height);
				this.GraphicsCanvas.imethod_16(pen, x, y + height / 8f, x + width, y + height / 8f);
			}
			base.DrawGlyph();
			this.GraphicsCanvas.imethod_55(smoothingMode);
		}
	}
}
