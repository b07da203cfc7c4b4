/*
 * Paints a can into the shape's bounds, placed at ihn, iho: a flattened ellipse for the top cap,
 * straight sides and a curved bottom, then the base glyph. Fill and outline are drawn in turn,
 * each skipped when its style reports IsNone. Anti-aliasing is switched on for the whole paint and
 * the earlier smoothing mode is put back at the end.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Can2
{
	internal class CanIconPainter : bjf.ShapeBase
	{
		internal CanIconPainter(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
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
			// The mode saved here is handed back to imethod_55 only after DrawGlyph, so the glyph
			// is drawn anti-aliased as well.
			SmoothingMode smoothingMode = this.GraphicsCanvas.imethod_54();
			this.GraphicsCanvas.imethod_55(SmoothingMode.AntiAlias);
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(rect);
			Brush brush = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(this.ShapeData.GetLineStyle(), graphicsPath);
			Pen pen = Diagram.Rendering2.ShapeRenderer.CreatePen(this.ShapeData.GetOutlineStyle());
			if (!this.ShapeData.GetLineStyle().IsNone())
			{
				// The cap is filled as a whole ellipse one third of the height tall, for example
				// 30 for a height of 90, so its far rim shows above the body.
				this.GraphicsCanvas.FillEllipse(brush, x, y, width, height / 3f);
				GraphicsPath graphicsPath2 = new GraphicsPath();
				// The body path runs along the cap's lower half (0 to 180 degrees), down the left
				// side from h/6 to 5h/6, and along the lower half of a second ellipse placed at
				// 2h/3. It then goes up the right side, so for h = 90 the sides span y+15 to y+75.
				graphicsPath2.AddArc(x, y, width, height / 3f, 0f, 180f);
				graphicsPath2.AddLine(x, y + height / 6f, x, y + 5f * height / 6f);
				graphicsPath2.AddArc(x, y + 2f * height / 3f, width, height / 3f, 180f, -180f);
				graphicsPath2.AddLine(x + width, y + 5f * height / 6f, x + width, y + height / 6f);
				graphicsPath2.CloseFigure();
				this.GraphicsCanvas.FillPath(brush, graphicsPath2);
			}
			if (!this.ShapeData.GetOutlineStyle().IsNone())
			{
				// The outline traces the full cap ellipse, then the same arcs and side lines as
				// the fill path.
				this.GraphicsCanvas.imethod_10(pen, x, y, width, height / 3f);
				this.GraphicsCanvas.imethod_5(pen, x, y, width, height / 3f, 0f, 180f);
				this.GraphicsCanvas.imethod_16(pen, x, y + height / 6f, x, y + 5f * height / 6f);
				this.GraphicsCanvas.imethod_5(pen, x, y + 2f * height / 3f, width, height / 3f, 180f, -180f);
				this.GraphicsCanvas.imethod_16(pen, x + width, y + 5f * height / 6f, x + width, y + height / 6f);
			}
			base.DrawGlyph();
			this.GraphicsCanvas.imethod_55(smoothingMode);
		}
	}
}
