/*
 * Draws a box with a three-segment line through four points and a bar beside it, then its label.
 * Points come from Format.juh.kcd, with odd indexes for x and even for y, each divided by 100000
 * and scaled by Width() or Height(), or from defaults. The box moves right or down by however far
 * any point sticks out left or above, so nothing lands left of Left() or above Top().
 * IsFlipped()/IsGrouped() mirror x or y and swap which overhang applies. Draw calls DrawText last,
 * which repeats the whole computation for the label.
 */
namespace Diagrams.Frames
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	
	internal class FilledFrameRenderer: ShapeRendering5.ShapeRenderer
	{
		internal FilledFrameRenderer(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
		{
		}

		
		internal override void  Draw()
		{
			// When atbg(12492) returns true nothing is drawn, the label included.
			if (Config2.FeatureFlags.atbg(12492))
				return ;
			System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
			float x, y, w, h;
			float x1 = 0, x2 = 0, x3 = 0, x4 = 0, y1 = 0, y2 = 0, y3 = 0, y4 = 0;
			x = Format.Left();
			y = Format.Top();
			w = Format.Width();
			h = Format.Height();
			
			if (Format.juh != null)
				if (Format.juh.kcd.Count > 0)
				{
					// Indexes 0 to 7 are read, so a non-empty kcd needs eight entries; a kcd[4] of
					// 100000 puts y3 exactly on the bottom edge.
					x1 = (float) (System.Convert.ToSingle(Format.juh.kcd[1]) / 100000.0) * (float) Format.Width();
					x2 = (float) (System.Convert.ToSingle(Format.juh.kcd[3]) / 100000.0) * (float) Format.Width();
					x3 = (float) (System.Convert.ToSingle(Format.juh.kcd[5]) / 100000.0) * (float) Format.Width();
					x4 = (float) (System.Convert.ToSingle(Format.juh.kcd[7]) / 100000.0) * (float) Format.Width();
					y1 = (float) (System.Convert.ToSingle(Format.juh.kcd[0]) / 100000.0) * (float) Format.Height();
					y2 = (float) (System.Convert.ToSingle(Format.juh.kcd[2]) / 100000.0) * (float) Format.Height();
					y3 = (float) (System.Convert.ToSingle(Format.juh.kcd[4]) / 100000.0) * (float) Format.Height();
					y4 = (float) (System.Convert.ToSingle(Format.juh.kcd[6]) / 100000.0) * (float) Format.Height();
				}
				else
				{
					// On a 120 by 80 shape: x1 = x4 at about -10, x2 = x3 at about -20, y1 = y2 =
					// 15, y3 = 80, and y4 about 90.37.
					x1 = (float) - 0.08333 * Format.Width();
					x2 = (float) - 0.16667 * Format.Width();
					x3 = (float) - 0.16667 * Format.Width();
					x4 = (float) - 0.08333 * Format.Width();
					y1 = (float) 0.1875 * Format.Height();
					y2 = (float) 0.1875 * Format.Height();
					y3 = (float) 1 * Format.Height();
					y4 = (float) 1.12963 * Format.Height();
				}
			else
			{
				x1 = (float) - 0.08333 * Format.Width();
				x2 = (float) - 0.16667 * Format.Width();
				x3 = (float) - 0.16667 * Format.Width();
				x4 = (float) - 0.08333 * Format.Width();
				y1 = (float) 0.1875 * Format.Height();
				y2 = (float) 0.1875 * Format.Height();
				y3 = (float) 1 * Format.Height();
				y4 = (float) 1.12963 * Format.Height();
			}


			// Bounds over four points are built in two steps, the first three and then the fourth
			// folded in. The defaults give outx1 about -20 and outy2 about 90.37, so widthExpanse
			// is about 20 and heightExpanse about 10.37.
			float outx1 = System.Math.Min(x3, System.Math.Min(x1, x2));
			float outx2 = System.Math.Max(x3, System.Math.Max(x1, x2));
			outx1 = System.Math.Min(x4, outx1);
			outx2 = System.Math.Max(x4, outx2);
			float outy1 = System.Math.Min(y3, System.Math.Min(y1, y2));
			float outy2 = System.Math.Max(y3, System.Math.Max(y1, y2));
			outy1 = System.Math.Min(y4, outy1);
			outy2 = System.Math.Max(y4, outy2);
			float widthExpanse = 0, heightExpanse = 0, xDisplacement = 0, yDisplacement = 0;
			if (outx1 < 0) widthExpanse = -outx1;
			if (outx2 > w) xDisplacement = (float) outx2 - w;
			if (outy2 > h) heightExpanse = (float) outy2 - h;
			if (outy1 < 0) yDisplacement = (float) -outy1;

			// Flipped, x becomes about 130, 140, 140 and 130, right of the box, and the zero right
			// overhang becomes widthExpanse.
			if (Format.IsFlipped())
			{
				x1 = -x1 + w;
				x2 = -x2 + w;
				x3 = -x3 + w;
				x4 = -x4 + w;
				widthExpanse = xDisplacement ;
			}

			// Grouped, y becomes 65, 65, 0 and about -10.37, and yDisplacement takes about 10.37
			// so the last point lands at Top().
			if (Format.IsGrouped())
			{
				y1 = -y1 + h;
				y2 = -y2 + h;
				y3 = -y3 + h;
				y4 = -y4 + h;
				yDisplacement = heightExpanse;
			}

            System.Drawing.RectangleF tmpr = new System.Drawing.RectangleF(x + widthExpanse, y + yDisplacement, w, h);
			System.Drawing.Drawing2D.GraphicsPath brushPath = new System.Drawing.Drawing2D.GraphicsPath();
			brushPath.AddRectangle(tmpr);
			
			System.Drawing.Brush tmpb = App.Diagrams.Rendering.DiagramRenderer.CreatePathBrush(Format.Style(), brushPath);
			System.Drawing.Pen p = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(Format.Stroke());
			// Fill only when Style().method_0() is false; the pointer and bar are stroked either
			// way.
			if (!Format.Style().GetIsNone())
			{
				gp.AddRectangle(tmpr);
				Graphics.FillPath(tmpb, gp);
			}

			// Three chained segments run through points 1, 2, 3 and 4, then a vertical at x1 over
			// the box's height. With unflipped defaults that is x + 10 to x at Y + 15, down to Y +
			// 80, then back to x + 10 near Y + 90.37, with the bar at x + 10.
			Graphics.imethod_16(p, x + x1 + widthExpanse, y + y1 + yDisplacement, x + x2 + widthExpanse, y + y2 + yDisplacement);
			Graphics.imethod_16(p, x + x2 + widthExpanse, y + y2 + yDisplacement, x + x3 + widthExpanse, y + y3 + yDisplacement);
			Graphics.imethod_16(p, x + x3 + widthExpanse, y + y3 + yDisplacement, x + x4 + widthExpanse, y + y4 + yDisplacement);
			Graphics.imethod_16(p, x + x1 + widthExpanse, y + yDisplacement, x + x1 + widthExpanse, y + h + yDisplacement);

			// DrawText recomputes the geometry rather than receiving it, so any change to the
			// offsets above must be repeated there.
			DrawText();
		}
		
		internal override void DrawText()
		{
			// No label is drawn when atbg(12496) returns true.
			if (Config2.FeatureFlags.atbg(12496))
				return ;
			float x, Y, w, h;
			float x1 = 0, x2 = 0, x3 = 0, x4 = 0, y1 = 0, y2 = 0, y3 = 0, y4 = 0;
			x = Format.Left();
			Y = Format.Top();
			w = Format.Width();
			h = Format.Height();
			if (Format.juh != null && Format.juh.kcd.Count > 0)
			{
				x1 = (float) (System.Convert.ToSingle(Format.juh.kcd[1]) / 100000.0) * (float) Format.Width();
				x2 = (float) (System.Convert.ToSingle(Format.juh.kcd[3]) / 100000.0) * (float) Format.Width();
				x3 = (float) (System.Convert.ToSingle(Format.juh.kcd[5]) / 100000.0) * (float) Format.Width();
				x4 = (float) (System.Convert.ToSingle(Format.juh.kcd[7]) / 100000.0) * (float) Format.Width();
				y1 = (float) (System.Convert.ToSingle(Format.juh.kcd[0]) / 100000.0) * (float) Format.Height();
				y2 = (float) (System.Convert.ToSingle(Format.juh.kcd[2]) / 100000.0) * (float) Format.Height();
				y3 = (float) (System.Convert.ToSingle(Format.juh.kcd[4]) / 100000.0) * (float) Format.Height();
				y4 = (float) (System.Convert.ToSingle(Format.juh.kcd[6]) / 100000.0) * (float) Format.Height();
			}
			else
			{
				x1 = ((float) - 0.08333) * Format.Width();
				x2 = ((float) - 0.16667) * Format.Width();
				x3 = ((float) - 0.16667) * Format.Width();
				x4 = ((float) - 0.08333) * Format.Width();
				y1 = ((float) 0.1875) * Format.Height();
				y2 = ((float) 0.1875) * Format.Height();
				y3 = ((float) 1) * Format.Height();
				y4 = ((float) 1.12963) * Format.Height();
			}
			// These are the same bounds as in Draw, built with a different grouping of Min and Max
			// that gives the same result.
			float outx1 = System.Math.Min(x1, System.Math.Min(x2, x3));
			float outx2 = System.Math.Max(x1, System.Math.Max(x2, x3));
			outx1 = System.Math.Min(x4, outx1);
			outx2 = System.Math.Max(x4, outx2);
			float outy1 = System.Math.Min(y1, System.Math.Min(y2, y3));
			float outy2 = System.Math.Max(y1, System.Math.Max(y2, y3));
			outy1 = System.Math.Min(y4, outy1);
			outy2 = System.Math.Max(y4, outy2);
			float widthExpanse = 0, heightExpanse = 0, xDisplacement = 0, yDisplacement = 0;
			if (outx1 < 0) widthExpanse = -outx1;
			if (outx2 > w) xDisplacement = (float) outx2 - w;
			if (outy2 > h) heightExpanse = (float) outy2 - h;
			if (outy1 < 0) yDisplacement = (float) -outy1;
			if (Format.IsFlipped())
			{
				x1 = -x1 + w;
				x2 = -x2 + w;
				x3 = -x3 + w;
				x4 = -x4 + w;
				widthExpanse = xDisplacement ;
			}
			if (Format.IsGrouped())
			{
				y1 = -y1 + h;
				y2 = -y2 + h;
				y3 = -y3 + h;
				y4 = -y4 + h;
				yDisplacement = heightExpanse;
			}

            System.Drawing.RectangleF rectf = new System.Drawing.RectangleF(x + widthExpanse, Y + yDisplacement, w, h);
			// Each edge moves in by half of Width(); a Width() of 3 takes 3 off width and height.
			if (!Format.Stroke().IsEmpty())
			    rectf.Inflate(- Format.Stroke().Width()/ 2, - Format.Stroke().Width()/ 2);

            // With delta 4, const_7 or const_9 move X from 21 to 25 with Width unchanged; const_0
            // or const_8 keep X and cut Width by 4; other values change nothing.
            float delta = App.Diagrams.Rendering.DiagramRenderer.GetFontSpacing(Format.Font());

			if (Format.StartArrow() == Shapes8.TextAlignment.const_7 || Format.StartArrow() == Shapes8.TextAlignment.const_9)
			{
				rectf.X = rectf.X + delta;
			}
			else if (Format.StartArrow() == Shapes8.TextAlignment.const_0 || Format.StartArrow() == Shapes8.TextAlignment.const_8)
			{
				rectf.Width = rectf.Width - delta;
			}
			
			App.Diagrams.Rendering.DiagramRenderer.DrawLabel(Graphics, Format, rectf, Format.Text(), Format.Shadow(), Format.Font(), Format.Color(), Format.StartArrow(), Format.EndArrow());
		}
	}
}
