/*
 * Draws a beveled rectangle: an inner face inset on every side by a fraction of the width and
 * height, framed by four trapezoid sides. The sides are filled with three shades of gradient
 * brushes built from the line style around the face path, and the face with a path brush from the
 * same style. Every polygon is then stroked with the outline pen, and the label is drawn on top.
 * Filling is skipped when the line style is none, and stroking when the outline style is none.
 */
using System;
using ShapeRendering.Paths;
using ShapeRendering.Fills;

namespace ShapeRendering.Bevels
{
	/// <summary> 类别名称：棱台形
	/// </summary>
	class BevelShadingRenderer:bjf.ShapeBase
	{
		/// <summary> 图形构造子。
		/// 
		/// </summary>
		/// <param name="cs">
		/// 图形上下文。
		/// </param>
		/// <param name="fl">
		/// X轴坐标。
		/// </param>
		/// <param name="fr">
		/// Y轴坐标。
		/// </param>
		/// <param name="tm">
		/// 图形。
		/// </param>
		internal BevelShadingRenderer(Graphics2.RenderContext cs, float fl, float fr, Diagram.Shape tm):base(cs, fl, fr, tm)
		{
		}



		/// <summary> 绘制形状。
		/// </summary>
		internal override void Render()
		{
			GraphicsCanvas.GetSmoothingMode();
			GraphicsCanvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
			float x = OriginX;
			float y = OriginY;
			System.Drawing.RectangleF r = ShapeData.GetBounds();
			float w = r.Width;
			System.Drawing.RectangleF rf = ShapeData.GetBounds();
			float h = rf.Height;
			float d = 0f;
			System.Drawing.Pen pp = Diagram.Rendering2.ShapeRenderer.CreatePen(ShapeData.GetOutlineStyle());
			System.Collections.ArrayList l = ShapeData.selection.Options;
			// The inset fraction is the first option value over 21600, so a value of 3024 gives
			// 0.14, the same as the default used when there are no options.
			if (l.Count > 0)
				d = System.Convert.ToSingle(((ayg.ShapeOption) l[0]).GetValue()) / 21600f;
			else
				d = 0.14f;
			System.Drawing.PointF topLeft = new System.Drawing.PointF(x, y);
			System.Drawing.PointF topRight = new System.Drawing.PointF(x + w, y);
			System.Drawing.PointF bottomRight = new System.Drawing.PointF(x + w, y + h);
			System.Drawing.PointF bottomLeft = new System.Drawing.PointF(x, y + h);
			// Inner corners sit d of the size in from each edge; with w 100, h 50 and d 0.14 the
			// inner top-left is (x+14, y+7) and the inner top-right is (x+86, y+7).
			System.Drawing.PointF innerTopLeft = new System.Drawing.PointF(x + d * w, y + d * h);
			System.Drawing.PointF innerTopRight = new System.Drawing.PointF(x + (1f - d) * w, y + d * h);
			System.Drawing.PointF innerBottomRight = new System.Drawing.PointF(x + (1f - d) * w, y + (1f - d) * h);
			System.Drawing.PointF innerBottomLeft = new System.Drawing.PointF(x + d * w, y + (1f - d) * h);
			// Each side runs along two outer corners and back along the matching inner ones, so
			// the four sides and the face tile the bounds without overlapping.
			System.Drawing.PointF[] topSide = new System.Drawing.PointF[]{topLeft, topRight, innerTopRight, innerTopLeft};
			System.Drawing.PointF[] rightSide = new System.Drawing.PointF[]{topRight, bottomRight, innerBottomRight, innerTopRight};
			System.Drawing.PointF[] bottomSide = new System.Drawing.PointF[]{bottomRight, bottomLeft, innerBottomLeft, innerBottomRight};
			System.Drawing.PointF[] leftSide = new System.Drawing.PointF[]{bottomLeft, topLeft, innerTopLeft, innerBottomLeft};
			System.Drawing.PointF[] face = new System.Drawing.PointF[]{innerTopLeft, innerTopRight, innerBottomRight, innerBottomLeft};
			System.Drawing.Drawing2D.GraphicsPath facePath = new System.Drawing.Drawing2D.GraphicsPath();
			facePath.AddPolygon(face);
			// The three side brushes differ only in the 0.6, 0.8 and 1 arguments; the top and left
			// sides share the light one.
			System.Drawing.Brush dark = Diagram.Rendering2.ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), facePath, 0.6f, 0f);
			System.Drawing.Brush medium = Diagram.Rendering2.ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), facePath, 0.8f, 0f);
			System.Drawing.Brush light = Diagram.Rendering2.ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), facePath, 1f, 0f);
			System.Drawing.Brush faceBrush = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), facePath);
			if (!ShapeData.GetLineStyle().IsNone())
			{
				GraphicsCanvas.FillPolygon(light, topSide);
				GraphicsCanvas.FillPolygon(dark, rightSide);
				GraphicsCanvas.FillPolygon(medium, bottomSide);
				GraphicsCanvas.FillPolygon(light, leftSide);
				GraphicsCanvas.FillPolygon(faceBrush, face);
			}
			// Outlines come after all fills so the strokes stay visible over them.
			if (!ShapeData.GetOutlineStyle().IsNone())
			{
				GraphicsCanvas.DrawPolygon(pp, topSide);
				GraphicsCanvas.DrawPolygon(pp, rightSide);
				GraphicsCanvas.DrawPolygon(pp, bottomSide);
				GraphicsCanvas.DrawPolygon(pp, leftSide);
				GraphicsCanvas.DrawPolygon(pp, face);
			}
			base.RenderText();
		}
	}
}
