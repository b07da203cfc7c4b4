/*
 * Draws an eight-point starburst and lays its label out inside. BuildPath sets starInset from the
 * first option in ShapeData.selection.iil, or a default factor, then traces tips on the
 * rectangle's inscribed ellipse and valleys on an inner one. LayoutContent shrinks and centers the
 * text box by that same field, so it depends on BuildPath having run first for the current size.
 */
namespace Shapes.Sunburst8
{
	internal class Sunburst8Shape : bjf.ShapeBase
	{
		/// <summary>
		/// This is written only by BuildPath and is 0 before the first call. LayoutContent uses the
		/// last stored value.
		/// </summary>
		private float starInset;
		internal Sunburst8Shape(Graphics2.RenderContext context, float left, float top, Diagram.Shape shape) : base(context, left, top, shape)
		{
		}
		internal override System.Drawing.Drawing2D.GraphicsPath BuildPath(System.Drawing.RectangleF rec)
		{
			float num = rec.X;
			float num2 = rec.Y;
			float width = rec.Width;
			float height = rec.Height;
			if (ShapeData.selection.iil.Count > 0)
			{
				starInset = height / 2f * (1f - System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.iil[0]).GetValue()) / 10800f);
			}
			else
			{
				starInset = height / 2f * 0.7364815f;
			}
			// For height 100 with the default factor, starInset = 36.82, num3 = 13.18 and valley
			// height num4 = 73.65. The valley width scales by the same ratio.
			float num3 = rec.Height / 2f - starInset;
			float num4 = height - 2f * num3;
			float width2 = num4 * width / height;
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			System.Drawing.PointF[] array = new System.Drawing.PointF[3];
			// Tips fall every 45 degrees, with valleys at 22.5 + 45i. Subtracting the sine makes
			// 90 degrees the top, since screen y grows downward. Each coordinate is truncated to
			// int.
			for (int i = 0; i < 8; i++)
			{
				array[0] = new System.Drawing.PointF((float)(int)(num + width / 2f + System.Math.Cos(cco.AngleMath2.DegreesToRadians((double)(i * 45))) * (double)width / 2.0), (float)(int)(num2 + height / 2f - System.Math.Sin(cco.AngleMath2.DegreesToRadians((double)(i * 45))) * (double)height / 2.0));
				array[2] = new System.Drawing.PointF((float)(int)(num + width / 2f + System.Math.Cos(cco.AngleMath2.DegreesToRadians((double)((i + 1) * 45))) * (double)width / 2.0), (float)(int)(num2 + height / 2f - System.Math.Sin(cco.AngleMath2.DegreesToRadians((double)((i + 1) * 45))) * (double)height / 2.0));
				array[1] = new System.Drawing.PointF((float)(int)(num + width / 2f + System.Math.Cos(cco.AngleMath2.DegreesToRadians(22.5 + (double)i * 45.0)) * (double)width2 / 2.0), (float)(int)(num2 + height / 2f - System.Math.Sin(cco.AngleMath2.DegreesToRadians(22.5 + (double)i * 45.0)) * (double)num4 / 2.0));
				graphicsPath.AddLine(array[0], array[1]);
				graphicsPath.AddLine(array[1], array[2]);
			}
			return graphicsPath;
		}
		internal override void LayoutContent()
		{
			GraphicsCanvas.Reset();
			System.Drawing.RectangleF rectangleF = ShapeData.GetBounds();
			// The box loses starInset in both dimensions and is moved by starInset/2 below,
			// keeping it centered. The outline's half-width is removed only when an outline is
			// drawn.
			rectangleF.Width -= starInset;
			rectangleF.Height -= starInset;
			if (!ShapeData.GetOutlineStyle().IsNone())
			{
				rectangleF.Inflate(-(ShapeData.GetOutlineStyle().GetWidth() / 2f), -(ShapeData.GetOutlineStyle().GetWidth() / 2f));
			}
			float num = Diagram.Rendering2.ShapeRenderer.GetFontPadding(ShapeData.GetFont());
			// For icr or ics the box's left edge shifts by the font padding; for icn or icq its
			// width shrinks by it. Other values leave it unchanged.
			if (ShapeData.GetStartArrow() == Shapes8.TextAlignment.icr || ShapeData.GetStartArrow() == Shapes8.TextAlignment.ics)
			{
				rectangleF.X += num;
			}
			else if (ShapeData.GetStartArrow() == Shapes8.TextAlignment.icn || ShapeData.GetStartArrow() == Shapes8.TextAlignment.icq)
			{
				rectangleF.Width -= num;
			}
			// The X and Y from GetTooltip are added as an extra offset alongside the centering
			// shift.
			rectangleF.X += (float)ShapeData.GetTooltip().GetX() + starInset / 2f;
			rectangleF.Y += (float)ShapeData.GetTooltip().GetY() + starInset / 2f;
			// Ensures the box holds at least one font line while keeping its center. For example,
			// height 20 with font height 30 gives dy 5, so Y moves up 5 and the height becomes 30.
			if ((double)rectangleF.Height < ShapeData.GetFont().Height)
			{
				float dy = (ShapeData.GetFont().Height - rectangleF.Height) / 2f;
				rectangleF = new System.Drawing.RectangleF(rectangleF.X, rectangleF.Y - dy, rectangleF.Width, (float)ShapeData.GetFont().Height);
			}
			Diagram.Rendering2.ShapeRenderer.DrawLabel(GraphicsCanvas, ShapeData, rectangleF, ShapeData.GetText(), ShapeData.GetFillStyle(), ShapeData.GetFont(), ShapeData.GetColor(), ShapeData.GetStartArrow(), ShapeData.GetEndArrow());
		}
	}
}
