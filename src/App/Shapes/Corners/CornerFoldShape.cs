/*
 * Draws a rectangle with a diagonal fold at one of four corners, chosen by ShapeData.index, then
 * draws its label. Draw stores the fold size in the depth field, taken from the first selection
 * value or 24 percent of the height. DrawLabel reads that field to move the text down by depth and
 * trim it by depth on the right, so it depends on Draw having run; Draw calls it at its end. The
 * fill and the outline rebuild the same seven points for each corner case. When depth is non-zero,
 * an index outside 1 to 4 draws neither fill nor outline.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using Diagram;
using Diagram.Rendering2;
using Graphics2;
using Shapes8;
using ayg;
using bjf;

namespace App.Shapes.Corners
{
	internal class CornerFoldShape : ShapeBase
	{
		/// <summary>
		/// Fold size in the same units as the bounds, shared by Draw and DrawLabel; it keeps the
		/// value from the last Draw and is zero before the first one.
		/// </summary>
		float depth;

		internal CornerFoldShape(RenderContext ctx, float cox, float coy, Shape shape) : base(ctx, cox, coy, shape)
		{
		}

		internal override void Draw()
		{
			// Drawing is placed at the cox/coy origin, with width and height taken from the shape
			// bounds; DrawLabel instead positions by the bounds themselves.
			float x = cox;
			float y = coy;
			float width = this.ShapeData.GetBounds().Width;
			float height = ShapeData.GetBounds().Height;
			RectangleF rect = new RectangleF(x, y, width, height);
			var sm = GraphicsCanvas.GetSmoothingMode();
			GraphicsCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);
			// One pen built from the outline style serves every outline branch below.
			Pen outline = ShapeRenderer.CreatePen(ShapeData.GetOutlineStyle());
			// Placeholder path; each outline case replaces it with a fresh one.
			GraphicsPath gp = new GraphicsPath();
			PointF[] pts = new PointF[7];
			// The selection value is a fraction of 21600 applied to the height: 5400 on a 100-high
			// shape gives depth 25, and with nothing selected depth is 0.24 of the height, here
			// 24. Depth is derived from the height alone but is also used as the horizontal cut.
			if (this.ShapeData.selection.Items.Count > 0)
				depth = rect.Height * Convert.ToSingle(((ShapeOption)this.ShapeData.selection.Items[0]).GetValue()) / 21600f;
			else
				depth = rect.Height * 0.24f;
			// ** fill shape
			if (!ShapeData.GetLineStyle().IsEmpty())
			{
				// Fill runs only when the line style is non-empty; a zero depth, such as a
				// selection value of 0, fills a plain white rectangle instead of the faces.
				if (depth == 0.0)
				{
					GraphicsCanvas.FillRectangle(new SolidBrush(Color.White), rect);
				}

				else
				{
					// index picks the folded corner; with no default case, any other value fills
					// nothing.
					var vk = ShapeData.index;
					switch (vk)
					{
						// For width 200, height 100, depth 25 at origin 0,0 the points are (0,25),
						// (25,0), (200,0), (175,25), (200,75), (175,100), (0,100). The faces are
						// the top band 0-1-2-3, the main face 0-3-5-6 and the right band 3-2-4-5.
						case 1:
							{
								pts[0] = new PointF(cox, depth + coy);
								pts[1] = new PointF(depth + cox, coy);
								pts[2] = new PointF(rect.Width + cox, coy);
								pts[3] = new PointF(rect.Width - depth + cox, depth + coy);
								pts[4] = new PointF(rect.Width + cox, rect.Height - depth + coy);
								pts[5] = new PointF(rect.Width - depth + cox, rect.Height + coy);
								pts[6] = new PointF(cox, rect.Height + coy);
								GraphicsPath b1 = new GraphicsPath();
								b1.AddLine(pts[0], pts[1]);
								b1.AddLine(pts[1], pts[2]);
								b1.AddLine(pts[2], pts[3]);
								b1.AddLine(pts[3], pts[0]);
								b1.CloseFigure();
								// Each face has its own brush setup: this band a path gradient
								// with arguments 1 and 20, the main face a plain path brush, and
								// the right band a gradient with 0.8 and 0.
								Brush brsh1 = ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), b1, 1, 20);
								GraphicsCanvas.FillPath(brsh1, b1);
								GraphicsPath b2 = new GraphicsPath();
								b2.AddLine(pts[0], pts[3]);
								b2.AddLine(pts[3], pts[5]);
								b2.AddLine(pts[5], pts[6]);
								b2.AddLine(pts[6], pts[0]);
								b2.CloseFigure();
								Brush brsh2 = ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), b2);
								GraphicsCanvas.FillPath(brsh2, b2);
								GraphicsPath b3 = new GraphicsPath();
								b3.AddLine(pts[3], pts[2]);
								b3.AddLine(pts[2], pts[4]);
								b3.AddLine(pts[4], pts[5]);
								b3.AddLine(pts[5], pts[3]);
								b3.CloseFigure();
								Brush brsh3 = ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), b3, 0.8f, 0);
								GraphicsCanvas.FillPath(brsh3, b3);
								break;
							}

						// With the same 200 by 100, depth 25 example the points are (0,75), (0,0),
						// (175,0), (175,75), (200,25), (200,100), (25,100). The main face 0-1-2-3
						// uses the plain brush, while the right band 3-2-4-5 and the bottom band
						// 0-3-5-6 use gradients.
						case 2:
							{
								pts[0] = new PointF(cox, rect.Height - depth + coy);
								pts[1] = new PointF(cox, coy);
								pts[2] = new PointF(rect.Width - depth + cox, coy);
								pts[3] = new PointF(rect.Width - depth + cox, rect.Height - depth + coy);
								pts[4] = new PointF(rect.Width + cox, depth + coy);
								pts[5] = new PointF(rect.Width + cox, rect.Height + coy);
								pts[6] = new PointF(depth + cox, rect.Height + coy);
								GraphicsPath b1 = new GraphicsPath();
								b1.AddLine(pts[0], pts[1]);
								b1.AddLine(pts[1], pts[2]);
								b1.AddLine(pts[2], pts[3]);
								b1.AddLine(pts[3], pts[0]);
								b1.CloseFigure();
								Brush brsh1 = ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), b1);
								GraphicsCanvas.FillPath(brsh1, b1);
								GraphicsPath b2 = new GraphicsPath();
								b2.AddLine(pts[3], pts[2]);
								b2.AddLine(pts[2], pts[4]);
								b2.AddLine(pts[4], pts[5]);
								b2.AddLine(pts[5], pts[3]);
								b2.CloseFigure();
								Brush brsh2 = ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), b2, 0.8f, 0);
								GraphicsCanvas.FillPath(brsh2, b2);
								GraphicsPath b3 = new GraphicsPath();
								b3.AddLine(pts[0], pts[3]);
								b3.AddLine(pts[3], pts[5]);
								b3.AddLine(pts[5], pts[6]);
								b3.AddLine(pts[6], pts[0]);
								b3.CloseFigure();
								Brush brsh3 = ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), b3, 1, 20);
								GraphicsCanvas.FillPath(brsh3, b3);
								break;
							}

						// Same example: (0,25), (25,0), (200,0), (200,75), (25,75), (0,100),
						// (175,100). The main face 1-2-3-4 uses the plain brush, while the left
						// band 1-4-5-0 and the bottom band 4-5-6-3 use gradients.
						case 3:
							{
								pts[0] = new PointF(cox, depth + coy);
								pts[1] = new PointF(depth + cox, coy);
								pts[2] = new PointF(rect.Width + cox, coy);
								pts[3] = new PointF(rect.Width + cox, rect.Height - depth + coy);
								pts[4] = new PointF(depth + cox, rect.Height - depth + coy);
								pts[5] = new PointF(cox, rect.Height + coy);
								pts[6] = new PointF(rect.Width - depth + cox, rect.Height + coy);
								GraphicsPath b1 = new GraphicsPath();
								b1.AddLine(pts[1], pts[2]);
								b1.AddLine(pts[2], pts[3]);
								b1.AddLine(pts[3], pts[4]);
								b1.AddLine(pts[4], pts[1]);
								b1.CloseFigure();
								Brush brsh1 = ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), b1);
								GraphicsCanvas.FillPath(brsh1, b1);
								GraphicsPath b2 = new GraphicsPath();
								b2.AddLine(pts[1], pts[4]);
								b2.AddLine(pts[4], pts[5]);
								b2.AddLine(pts[5], pts[0]);
								b2.AddLine(pts[0], pts[1]);
								b2.CloseFigure();
								Brush brsh2 = ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), b2, 0.8f, 0);
								GraphicsCanvas.FillPath(brsh2, b2);
								GraphicsPath b3 = new GraphicsPath();
								b3.AddLine(pts[4], pts[5]);
								b3.AddLine(pts[5], pts[6]);
								b3.AddLine(pts[6], pts[3]);
								b3.AddLine(pts[3], pts[4]);
								b3.CloseFigure();
								Brush brsh3 = ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), b3, 1, 20);
								GraphicsCanvas.FillPath(brsh3, b3);
								break;
							}

						// Same example: (0,0), (175,0), (200,25), (25,25), (200,100), (25,100),
						// (0,75). The top band 0-1-2-3 and the left band 3-0-6-5 use gradients,
						// and the main face 3-2-4-5 uses the plain brush.
						case 4:
							{
								pts[0] = new PointF(cox, coy);
								pts[1] = new PointF(rect.Width - depth + cox, coy);
								pts[2] = new PointF(rect.Width + cox, depth + coy);
								pts[3] = new PointF(depth + cox, depth + coy);
								pts[4] = new PointF(rect.Width + cox, rect.Height + coy);
								pts[5] = new PointF(depth + cox, rect.Height + coy);
								pts[6] = new PointF(cox, rect.Height - depth + coy);
								GraphicsPath b1 = new GraphicsPath();
								b1.AddLine(pts[0], pts[1]);
								b1.AddLine(pts[1], pts[2]);
								b1.AddLine(pts[2], pts[3]);
								b1.AddLine(pts[3], pts[0]);
								b1.CloseFigure();
								Brush brsh1 = ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), b1, 1, 20);
								GraphicsCanvas.FillPath(brsh1, b1);
								GraphicsPath b2 = new GraphicsPath();
								b2.AddLine(pts[3], pts[0]);
								b2.AddLine(pts[0], pts[6]);
								b2.AddLine(pts[6], pts[5]);
								b2.AddLine(pts[5], pts[3]);
								b2.CloseFigure();
								Brush brsh2 = ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), b2, 0.8f, 0);
								GraphicsCanvas.FillPath(brsh2, b2);
								GraphicsPath b3 = new GraphicsPath();
								b3.AddLine(pts[3], pts[2]);
								b3.AddLine(pts[2], pts[4]);
								b3.AddLine(pts[4], pts[5]);
								b3.AddLine(pts[5], pts[3]);
								b3.CloseFigure();
								Brush brsh3 = ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), b3);
								GraphicsCanvas.FillPath(brsh3, b3);
								break;
							}
					}
				}
			}

			// ** outline shape
			if (!ShapeData.GetOutlineStyle().IsEmpty())
			{
				// Outline runs only for a non-empty outline style; with zero depth a plain
				// rectangle is stroked, its coordinates truncated to integers.
				if (depth == 0.0)
				{
					GraphicsCanvas.DrawRectangle(outline, (int)x, (int)y, (int)width, (int)height);
				}

				else
				{
					// Each case repeats the fill case's points and appends the edges of all three
					// faces into one path, so shared edges such as the fold diagonal are stroked
					// more than once. An index outside 1 to 4 strokes nothing.
					var vk = ShapeData.index;
					switch (vk)
					{
						case 1:
							{
								gp = new GraphicsPath();
								pts[0] = new PointF(cox, depth + coy);
								pts[1] = new PointF(depth + cox, coy);
								pts[2] = new PointF(rect.Width + cox, coy);
								pts[3] = new PointF(rect.Width - depth + cox, depth + coy);
								pts[4] = new PointF(rect.Width + cox, rect.Height - depth + coy);
								pts[5] = new PointF(rect.Width - depth + cox, rect.Height + coy);
								pts[6] = new PointF(cox, rect.Height + coy);
								// AddLine joins each new line to the end of the previous one
								// within the open figure. The jumps between faces and the closing
								// segment from CloseFigure therefore run along edges already in
								// the faces and add no stray lines.
								gp.AddLine(pts[0], pts[1]);
								gp.AddLine(pts[1], pts[2]);
								gp.AddLine(pts[2], pts[3]);
								gp.AddLine(pts[3], pts[0]);
								gp.AddLine(pts[0], pts[3]);
								gp.AddLine(pts[3], pts[5]);
								gp.AddLine(pts[5], pts[6]);
								gp.AddLine(pts[6], pts[0]);
								gp.AddLine(pts[3], pts[2]);
								gp.AddLine(pts[2], pts[4]);
								gp.AddLine(pts[4], pts[5]);
								gp.AddLine(pts[5], pts[3]);
								gp.CloseFigure();
								GraphicsCanvas.DrawPath(outline, gp);
								break;
							}

						case 2:
							{
								gp = new GraphicsPath();
								pts[0] = new PointF(cox, rect.Height - depth + coy);
								pts[1] = new PointF(cox, coy);
								pts[2] = new PointF(rect.Width - depth + cox, coy);
								pts[3] = new PointF(rect.Width - depth + cox, rect.Height - depth + coy);
								pts[4] = new PointF(rect.Width + cox, depth + coy);
								pts[5] = new PointF(rect.Width + cox, rect.Height + coy);
								pts[6] = new PointF(depth + cox, rect.Height + coy);
								gp.AddLine(pts[0], pts[1]);
								gp.AddLine(pts[1], pts[2]);
								gp.AddLine(pts[2], pts[3]);
								gp.AddLine(pts[3], pts[0]);
								gp.AddLine(pts[3], pts[2]);
								gp.AddLine(pts[2], pts[4]);
								gp.AddLine(pts[4], pts[5]);
								gp.AddLine(pts[5], pts[3]);
								gp.AddLine(pts[0], pts[3]);
								gp.AddLine(pts[3], pts[5]);
								gp.AddLine(pts[5], pts[6]);
								gp.AddLine(pts[6], pts[0]);
								gp.CloseFigure();
								GraphicsCanvas.DrawPath(outline, gp);
								break;
							}

						case 3:
							{
								gp = new GraphicsPath();
								pts[0] = new PointF(cox, depth + coy);
								pts[1] = new PointF(depth + cox, coy);
								pts[2] = new PointF(rect.Width + cox, coy);
								pts[3] = new PointF(rect.Width + cox, rect.Height - depth + coy);
								pts[4] = new PointF(depth + cox, rect.Height - depth + coy);
								pts[5] = new PointF(cox, rect.Height + coy);
								pts[6] = new PointF(rect.Width - depth + cox, rect.Height + coy);
								gp.AddLine(pts[1], pts[2]);
								gp.AddLine(pts[2], pts[3]);
								gp.AddLine(pts[3], pts[4]);
								gp.AddLine(pts[4], pts[1]);
								gp.AddLine(pts[1], pts[4]);
								gp.AddLine(pts[4], pts[5]);
								gp.AddLine(pts[5], pts[0]);
								gp.AddLine(pts[0], pts[1]);
								gp.AddLine(pts[4], pts[5]);
								gp.AddLine(pts[5], pts[6]);
								gp.AddLine(pts[6], pts[3]);
								gp.AddLine(pts[3], pts[4]);
								gp.CloseFigure();
								GraphicsCanvas.DrawPath(outline, gp);
								break;
							}

						case 4:
							{
								gp = new GraphicsPath();
								pts[0] = new PointF(cox, coy);
								pts[1] = new PointF(rect.Width - depth + cox, coy);
								pts[2] = new PointF(rect.Width + cox, depth + coy);
								pts[3] = new PointF(depth + cox, depth + coy);
								pts[4] = new PointF(rect.Width + cox, rect.Height + coy);
								pts[5] = new PointF(depth + cox, rect.Height + coy);
								pts[6] = new PointF(cox, rect.Height - depth + coy);
								gp.AddLine(pts[0], pts[1]);
								gp.AddLine(pts[1], pts[2]);
								gp.AddLine(pts[2], pts[3]);
								gp.AddLine(pts[3], pts[0]);
								gp.AddLine(pts[3], pts[0]);
								gp.AddLine(pts[0], pts[6]);
								gp.AddLine(pts[6], pts[5]);
								gp.AddLine(pts[5], pts[3]);
								gp.AddLine(pts[3], pts[2]);
								gp.AddLine(pts[2], pts[4]);
								gp.AddLine(pts[4], pts[5]);
								gp.AddLine(pts[5], pts[3]);
								gp.CloseFigure();
								GraphicsCanvas.DrawPath(outline, gp);
								break;
							}
					}
				}
			}

			// The label is drawn before the saved smoothing mode is restored, so the text is
			// anti-aliased as well.
			DrawLabel();
			GraphicsCanvas.SetSmoothingMode(sm);
		}

		internal override void DrawLabel()
		{
			GraphicsCanvas.ResetState();
			// ** padding operations
			RectangleF rect = this.ShapeData.GetBounds();
			// Together with the depth added to Y below, this removes a depth-wide strip from the
			// top and right while the bottom edge stays put. Bounds 0,0,200,100 with depth 25
			// become 0,25,175,75 before the other insets.
			rect.Width -= depth;
			rect.Height -= depth;
			// Half the outline width is trimmed from each side so the text stays inside the
			// stroke.
			if (!ShapeData.GetOutlineStyle().IsEmpty())
				rect.Inflate(-(ShapeData.GetOutlineStyle().GetLineWidth() / 2.0f), -(ShapeData.GetOutlineStyle().GetLineWidth() / 2.0f));
			float textfitdiff = ShapeRenderer.GetFontPadding(ShapeData.GetFont());
			// Left alignments shift the box right by the font padding; right alignments narrow it.
			switch (ShapeData.GetStartArrow())
			{
				case TextAlignment.Left:
				case TextAlignment.BottomLeft:
					rect.X += textfitdiff;
					break;
				case TextAlignment.Right:
				case TextAlignment.BottomRight:
					rect.Width -= textfitdiff;
					break;
			}

			// Left and top insets from GetTooltip shift the box without shrinking it.
			rect.X += (float)ShapeData.GetTooltip().GetLeftInset();
			rect.Y += (float)ShapeData.GetTooltip().GetTopInset() + depth;
			// A box shorter than one font line is grown to the font height and re-centred: height
			// 10 with a 16-high font moves Y up by 3 and sets the height to 16.
			if (rect.Height < this.ShapeData.GetFont().Height)
			{
				float newypad = ((float)(this.ShapeData.GetFont().Height - rect.Height) / 2);
				rect = new RectangleF(rect.X, rect.Y - newypad, rect.Width, (float)(this.ShapeData.GetFont().Height));
			}

			ShapeRenderer.DrawLabel(GraphicsCanvas, ShapeData, rect, ShapeData.GetText(), ShapeData.GetFillStyle(), ShapeData.GetFont(), ShapeData.GetColor(), ShapeData.GetStartArrow(), ShapeData.GetEndArrow());
		}
	}
}
