/*
 * Draws a cylinder inside the shape bounds: a band of height wf at one end is drawn as an ellipse
 * cap, and a body path joins that cap to a matching arc at the other end. The band height is the
 * height times the first option value over 21600, or a quarter of the height without options; at
 * zero the shape is a plain rectangle. The shape index picks the cap end, bottom for 2 and 3 and
 * top for 1 and 4; other index values draw no fill or outline unless the band is zero. The fill
 * pass, outline pass and label run in that order under anti-aliasing, and the saved smoothing mode
 * is restored last.
 */
using ShapeRendering.Paths;
using ShapeRendering.Fills;

namespace ShapeRendering.Borders
{
	/// <summary> 类别名称：圆柱形。
	/// </summary>
	class BorderBandRenderer:bjf.ShapeBase
	{
		/// <summary>
		/// Band height in pixels; Render sets it and RenderText reads it to push the label down, so
		/// the label placement depends on Render having set it first, which Render does before
		/// calling RenderText.
		/// </summary>
		private float wf;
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
		internal BorderBandRenderer(Graphics2.RenderContext cs, float fl, float fr, Diagram.Shape tm):base(cs, fl, fr, tm)
		{
		}



		/// <summary> 绘制形状。
		/// </summary>
		internal override void  Render()
		{
			float x = OriginX;
			float y = OriginY;
			System.Drawing.RectangleF r = ShapeData.GetBounds();
			float w = r.Width;
			System.Drawing.RectangleF rf = ShapeData.GetBounds();
			float h = rf.Height;
			System.Drawing.RectangleF rc = new System.Drawing.RectangleF(x, y, w, h);

			// Save the current smoothing mode...
			System.Drawing.Drawing2D.SmoothingMode saveMode = GraphicsCanvas.GetSmoothingMode();

			GraphicsCanvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
			// fill the smooth shape...
			System.Drawing.Drawing2D.GraphicsPath path1 = new System.Drawing.Drawing2D.GraphicsPath();
			path1.AddRectangle(rc);
			System.Drawing.Brush bg = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), path1);
			System.Drawing.Pen pp = Diagram.Rendering2.ShapeRenderer.CreatePen(ShapeData.GetOutlineStyle());
			// With height 100, an option value of 5400 gives wf 25, equal to the default quarter.
			if (ShapeData.selection.Options.Count > 0)
				wf = rc.Height * ((ayg.ShapeOption) ShapeData.selection.Options[0]).GetValue() / 21600f;
			else
				wf = rc.Height * 0.25f;
			System.Drawing.PointF[] pl = new System.Drawing.PointF[4];
			if (!ShapeData.GetLineStyle().IsNone())
			{
				if (wf == 0f)
				{
					GraphicsCanvas.FillRectangle(bg, rc);
				}
				else
				{
					System.Drawing.RectangleF ri;
					System.Drawing.RectangleF ro;
					switch (ShapeData.index)
					{
						
						case 2: 
						case 3: 
							// In this case both rectangles are the bottom strip; ri is the cap
							// ellipse, and ro is later moved to the top strip for the second arc.
							ri = new System.Drawing.RectangleF(x, y + h - wf, w, wf);
							ro = new System.Drawing.RectangleF(x, y + h - wf, w, wf);
							// pl[0] and pl[1] sit at the vertical middle of the bottom strip, and
							// pl[2] and pl[3] at the middle of the top strip; with h 100 and wf 25
							// those are 87.5 and 12.5 below the origin, matching the ends of the
							// half-ellipse arcs.
							pl[0] = new System.Drawing.PointF(this.OriginX, h - wf / 2 + this.OriginY);
							pl[1] = new System.Drawing.PointF(rc.Width + this.OriginX, h - wf / 2 + this.OriginY);
							pl[2] = new System.Drawing.PointF(rc.Width + this.OriginX, wf / 2 + this.OriginY);
							pl[3] = new System.Drawing.PointF(this.OriginX, wf / 2 + this.OriginY);
							System.Drawing.Brush b4 = null;
							// A gradient line style gets a path gradient over the whole bounds, a
							// plain white one reuses the body brush, and any other color gets a
							// rectangle gradient over the cap strip.
							if (ShapeData.GetLineStyle().IsGradient())
								b4 = Diagram.Rendering2.ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), path1, 0.8f, 0f);
							else if (ShapeData.GetLineStyle().GetColor().ToArgb() == System.Drawing.Color.White.ToArgb())
								b4 = bg;
							else
								b4 = Diagram.Rendering2.ShapeRenderer.CreateRectGradientBrush(ShapeData.GetLineStyle(), ri, 0.8f, 80f);
							GraphicsCanvas.FillEllipse(b4, ri);

							// The body runs along the upper half of the bottom ellipse, up the
							// left side, along the upper half of the top ellipse and down the
							// right side, so it stays outside the bottom cap and leaves that cap
							// in its own brush.
							System.Drawing.Drawing2D.GraphicsPath outerGp90 = new System.Drawing.Drawing2D.GraphicsPath();
							outerGp90.AddArc(ro, 0, -180);
							outerGp90.AddLine(pl[0], pl[3]);
							// Moving ro after the first arc is added does not change that arc,
							// because the path already holds its points; this order of steps has
							// to be kept.
							ro.Y = OriginY;
							outerGp90.AddArc(ro, 180, 180);
							outerGp90.AddLine(pl[2], pl[1]);
							outerGp90.CloseFigure();
							GraphicsCanvas.FillPath(bg, outerGp90);
							break;
						
						
						case 1: 
						case 4: 
							// Here both strips are at the top; ro1 is later moved to the bottom
							// strip, whose top is h minus wf below the origin.
							System.Drawing.RectangleF ri1 = new System.Drawing.RectangleF(rc.Location, new System.Drawing.SizeF(rc.Width, wf));
							System.Drawing.RectangleF ro1 = new System.Drawing.RectangleF(rc.Location, new System.Drawing.SizeF(rc.Width, wf));
							pl[0] = new System.Drawing.PointF(this.OriginX, wf / 2 + this.OriginY);
							pl[1] = new System.Drawing.PointF(rc.Width + this.OriginX, wf / 2 + this.OriginY);
							// This Y simplifies to h - wf/2 below the origin, the middle of the
							// bottom strip.
							pl[2] = new System.Drawing.PointF(rc.Width + this.OriginX, wf + (rc.Height - 2 * wf) + wf / 2 + this.OriginY);
							pl[3] = new System.Drawing.PointF(this.OriginX, wf + (rc.Height - 2 * wf) + wf / 2 + this.OriginY);
							System.Drawing.Brush b3 = null;
							if (ShapeData.GetLineStyle().IsGradient())
								b3 = Diagram.Rendering2.ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), path1, 0.8f, 0f);
							else if (ShapeData.GetLineStyle().GetColor().ToArgb() == System.Drawing.Color.White.ToArgb())
								b3 = bg;
							else
								b3 = Diagram.Rendering2.ShapeRenderer.CreateRectGradientBrush(ShapeData.GetLineStyle(), ri1, 0.8f, 80f);
							GraphicsCanvas.FillEllipse(b3, ri1);

							// The body follows the lower half of the top ellipse and the lower
							// half of the bottom one, so it covers the whole bottom ellipse but
							// not the top cap.
							System.Drawing.Drawing2D.GraphicsPath outerGp180 = new System.Drawing.Drawing2D.GraphicsPath();
							outerGp180.AddArc(ro1, 0, 180);
							outerGp180.AddLine(pl[0], pl[3]);
							ro1.Y = wf + (rc.Height - 2 * wf + OriginY);
							outerGp180.AddArc(ro1, 180, -180);
							outerGp180.AddLine(pl[2], pl[1]);
							outerGp180.CloseFigure();
							GraphicsCanvas.FillPath(bg, outerGp180);

							break;
						}
				}
			}
			if (!ShapeData.GetOutlineStyle().IsNone())
			{
				if (wf == 0f)
				{ 
					// The zero-band outline is drawn with the bounds truncated to integers.
					GraphicsCanvas.DrawRectangle(pp, (int)x, (int)y, (int)w, (int)h); 
				}
				else
				{
					System.Drawing.RectangleF ri;
					System.Drawing.RectangleF ro;
					switch (ShapeData.index)
					{
						
						case 2: 
						case 3: 
							ri = new System.Drawing.RectangleF(x, y + h - wf, w, wf);
							ro = new System.Drawing.RectangleF(x, y + h - wf, w, wf);
							pl[0] = new System.Drawing.PointF(this.OriginX, h - wf / 2 + this.OriginY);
							pl[1] = new System.Drawing.PointF(rc.Width + this.OriginX, h - wf / 2 + this.OriginY);
							pl[2] = new System.Drawing.PointF(rc.Width + this.OriginX, wf / 2 + this.OriginY);
							pl[3] = new System.Drawing.PointF(this.OriginX, wf / 2 + this.OriginY);
							// The outline draws the full cap ellipse, then the far end's half arc
							// and the two sides, using the same geometry as the fill pass.
							GraphicsCanvas.DrawEllipse(pp, ri);
							GraphicsCanvas.DrawArc(pp, ro, 0, -180);
							GraphicsCanvas.DrawLine(pp, pl[0], pl[3]);
							ro.Y = OriginY;
							GraphicsCanvas.DrawArc(pp, ro, 180, 180);
							GraphicsCanvas.DrawLine(pp, pl[2], pl[1]);
							break;
						
						
						
						case 1: 
						case 4: 
							System.Drawing.RectangleF r1 = new System.Drawing.RectangleF(rc.Location, new System.Drawing.SizeF(rc.Width, wf));
							System.Drawing.RectangleF outerRect3 = new System.Drawing.RectangleF(rc.Location, new System.Drawing.SizeF(rc.Width, wf));
							pl[0] = new System.Drawing.PointF(this.OriginX, wf / 2 + this.OriginY);
							pl[1] = new System.Drawing.PointF(rc.Width + this.OriginX, wf / 2 + this.OriginY);
							pl[2] = new System.Drawing.PointF(rc.Width + this.OriginX, wf + (rc.Height - 2 * wf) + wf / 2 + this.OriginY);
							pl[3] = new System.Drawing.PointF(this.OriginX, wf + (rc.Height - 2 * wf) + wf / 2 + this.OriginY);
							GraphicsCanvas.DrawEllipse(pp, r1);
							GraphicsCanvas.DrawArc(pp, outerRect3, 0, 180);
							GraphicsCanvas.DrawLine(pp, pl[0], pl[3]);
							outerRect3.Y = wf + (rc.Height - 2 * wf + OriginY);
							GraphicsCanvas.DrawArc(pp, outerRect3, 180, -180);
							GraphicsCanvas.DrawLine(pp, pl[2], pl[1]);
							break;
						}
				}
			}
			RenderText();
			GraphicsCanvas.SetSmoothingMode(saveMode);
		}
		/// <summary>
		/// Places the label inside the bounds, shrunk by half the outline width, adjusted for
		/// alignment padding and the tooltip values, and shifted down by wf so it starts below a
		/// top band.
		/// </summary>
		internal override void  RenderText()
		{
			GraphicsCanvas.Reset();
			System.Drawing.RectangleF rect = ShapeData.GetBounds();
			if (!ShapeData.GetOutlineStyle().IsNone())
				rect.Inflate(-(ShapeData.GetOutlineStyle().GetWidth() / 2f), -(ShapeData.GetOutlineStyle().GetWidth() / 2f));

			float w = Diagram.Rendering2.ShapeRenderer.GetFontPadding(ShapeData.GetFont());
			// Left alignments shift the rectangle right by the padding; right alignments take the
			// padding off the width.
			if (ShapeData.GetStartArrow() == Shapes8.TextAlignment.Left || ShapeData.GetStartArrow() == Shapes8.TextAlignment.LeftBottom)
			{
				rect.X += w;
			}
			else if (ShapeData.GetStartArrow() == Shapes8.TextAlignment.Right || ShapeData.GetStartArrow() == Shapes8.TextAlignment.RightBottom)
			{
				rect.Width = rect.Width - w;
			}
			rect.X += ShapeData.GetTooltip().GetX();
			rect.Y += (ShapeData.GetTooltip().GetY() + wf);
			rect.Width -= ShapeData.GetTooltip().GetWidth();
			rect.Height -= ShapeData.GetTooltip().GetHeight();
			// A rectangle shorter than the font is grown to the font height around its old middle;
			// height 10 with font height 16 gives offset 3, so Y moves up 3 and the height becomes
			// 16.
			if (rect.Height < ShapeData.GetFont().Height)
			{
				float offset = (ShapeData.GetFont().Height - rect.Height) / 2;
				rect = new System.Drawing.RectangleF(rect.X, rect.Y - offset, rect.Width, ShapeData.GetFont().Height);
			}
			Diagram.Rendering2.ShapeRenderer.DrawLabel(GraphicsCanvas, ShapeData, rect, ShapeData.GetText(), ShapeData.GetFillStyle(), ShapeData.GetFont(), ShapeData.GetColor(), ShapeData.GetStartArrow(), ShapeData.GetEndArrow());
		}
	}
}
