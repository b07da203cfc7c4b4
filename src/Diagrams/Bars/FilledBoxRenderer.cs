/*
 * Draws a rectangular box with a line beside it, then its label. Both methods rebuild the same two
 * points from Format.juh.kcd, read in units of 1/100000 of Width() or Height(), or from defaults.
 * If a point sticks out left of or above the box, the box moves right or down by that overhang, so
 * nothing lands left of Left() or above Top(). IsFlipped() and IsGrouped() mirror x or y and swap
 * which overhang is used. Draw calls DrawText last, which repeats the shift for the label.
 */
namespace Diagrams.Bars
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	
	internal class FilledBoxRenderer: ShapeRendering5.ShapeRenderer
	{
		internal FilledBoxRenderer(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
		{
		}

		
		internal override void  Draw()
		{
			// When atbg(12468) returns true nothing is drawn, the label included, since this Draw
			// only reaches DrawText at its end.
			if (Config2.FeatureFlags.atbg(12468))
				return ;
			System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
			float x, Y, w, h;
			float x1 = 0, x2 = 0, y1 = 0, y2 = 0;
			x = Format.Left();
			Y = Format.Top();
			w = Format.Width();
			h = Format.Height();
			
			// Odd kcd indexes feed x and even ones feed y (y1 = kcd[0], x1 = kcd[1], y2 = kcd[2],
			// x2 = kcd[3]), so a non-empty list needs at least four entries.
			if (Format.juh != null)
				if (Format.juh.kcd.Count > 0)
				{
					x1 = (float) (System.Convert.ToSingle(Format.juh.kcd[1]) / 100000.0) * (float) Format.Width();
					x2 = (float) (System.Convert.ToSingle(Format.juh.kcd[3]) / 100000.0) * (float) Format.Width();
					y1 = (float) (System.Convert.ToSingle(Format.juh.kcd[0]) / 100000.0) * (float) Format.Height();
					y2 = (float) (System.Convert.ToSingle(Format.juh.kcd[2]) / 100000.0) * (float) Format.Height();
				}
				else
				{
					// On a 120 by 80 shape the defaults give x1 about -10, x2 about -46, y1 = 15
					// and y2 = 90.
					x1 = (float) - 0.08333 * Format.Width();
					x2 = (float) - 0.38333 * Format.Width();
					y1 = (float) 0.1875 * Format.Height();
					y2 = (float) 1.125 * Format.Height();
				}
			else
			{
				x1 = (float) - 0.08333 * Format.Width();
				x2 = (float) - 0.38333 * Format.Width();
				y1 = (float) 0.1875 * Format.Height();
				y2 = (float) 1.125 * Format.Height();
			}
			float outx1 = System.Math.Min(x1, x2);
			float outx2 = System.Math.Max(x1, x2);
			float outy1 = System.Math.Min(y1, y2);
			float outy2 = System.Math.Max(y2, y1);
			float widthExpanse = 0, heightExpanse = 0, xDisplacement = 0, yDisplacement = 0;

			// With those defaults, outx1 of about -46 gives widthExpanse of about 46, and outy2 =
			// 90 against h = 80 gives heightExpanse 10; the other two stay 0.
			if (outx1 < 0) widthExpanse = -outx1;
			if (outx2 > w) xDisplacement = (float) outx2 - w;
			if (outy2 > h) heightExpanse = (float) outy2 - h;
			if (outy1 < 0) yDisplacement = (float) -outy1;

			// After mirroring, the overhang that was on the right is now on the left, hence the
			// swap: x1 is about 130, x2 about 166, widthExpanse becomes 0, and the line runs out
			// to the right.
			if (Format.IsFlipped())
			{
				x1 = -x1 + w;
				x2 = -x2 + w;

				widthExpanse = xDisplacement ;
			}

			// Mirrored, y2 becomes -10, so the 10 that stuck out below now moves the box down and
			// puts the line's top end at Top().
			if (Format.IsGrouped())
			{
				y1 = -y1 + h;
				y2 = -y2 + h;

				yDisplacement = heightExpanse;
			}

            System.Drawing.RectangleF tmpr = new System.Drawing.RectangleF(x + widthExpanse, Y + yDisplacement, w, h);
			System.Drawing.Drawing2D.GraphicsPath brushPath = new System.Drawing.Drawing2D.GraphicsPath();
			brushPath.AddRectangle(tmpr);
			
			System.Drawing.Brush tmpb = App.Diagrams.Rendering.DiagramRenderer.CreatePathBrush(Format.Style(), brushPath);
			System.Drawing.Pen p = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(Format.Stroke());
			// Fill only when Style().method_0() is false; the lines below are stroked either way.
			if (!Format.Style().GetIsNone())
			{
				gp.AddRectangle(tmpr);
				Graphics.FillPath(tmpb, gp);
			}
			// imethod_16 gets the pen and two endpoints: point 1 to point 2, then a vertical at x1
			// over the box's height. With unflipped defaults that is (x + 36, Y + 15) to (x, Y +
			// 90), with the vertical at x + 36.
			Graphics.imethod_16(p, x + x1 + widthExpanse, Y + y1 + yDisplacement, x + x2 + widthExpanse, Y + y2 + yDisplacement);
			Graphics.imethod_16(p, x + x1 + widthExpanse, Y + yDisplacement, x + x1 + widthExpanse, Y + h + yDisplacement);
			DrawText();
		}
		
		internal override void DrawText()
		{
			// This is the reverse of Draw's test: the label is drawn only when atbg(12472) returns
			// true.
			if (Config2.FeatureFlags.atbg(12472))
			{
				float x, Y, w, h;
				float x1 = 0, x2 = 0, y1 = 0, y2 = 0;
				x = Format.Left();
				Y = Format.Top();
				w = Format.Width();
				h = Format.Height();
				
				if (Format.juh != null && Format.juh.kcd.Count > 0)
				{
					x1 = (float) (System.Convert.ToSingle(Format.juh.kcd[1]) / 100000.0) * (float) Format.Width();
					x2 = (float) (System.Convert.ToSingle(Format.juh.kcd[3]) / 100000.0) * (float) Format.Width();
					y1 = (float) (System.Convert.ToSingle(Format.juh.kcd[0]) / 100000.0) * (float) Format.Height();
					y2 = (float) (System.Convert.ToSingle(Format.juh.kcd[2]) / 100000.0) * (float) Format.Height();
				}
				else
				{
					x1 = ((float) - 0.08333) * Format.Width();
					x2 = ((float) - 0.38333) * Format.Width();
					y1 = ((float) 0.1875) * Format.Height();
					y2 = ((float) 1.125) * Format.Height();
				}
				float outx1 = System.Math.Min(x1, x2);
				float outx2 = System.Math.Max(x1, x2);
				float outy1 = System.Math.Min(y1, y2);
				float outy2 = System.Math.Max(y2, y1);

				float widthExpanse = 0, heightExpanse = 0, xDisplacement = 0, yDisplacement = 0;
				if (outx1 < 0) widthExpanse = -outx1;
				if (outx2 > w) xDisplacement = (float) outx2 - w;
				if (outy2 > h) heightExpanse = (float) outy2 - h;
				if (outy1 < 0) yDisplacement = (float) -outy1;
				if (Format.IsFlipped())
				{
					x1 = -x1 + w;
	                x2 = -x2 + w;

					widthExpanse = xDisplacement ;
				}
				if (Format.IsGrouped())
				{
					y1 = -y1 + h;
					y2 = -y2 + h;

					yDisplacement = heightExpanse;
				}

                System.Drawing.RectangleF rectf = new System.Drawing.RectangleF(x + widthExpanse, Y + yDisplacement, w, h);

				// Each edge moves in by half of Width() unless method_0() is true.
				if (!Format.Stroke().IsEmpty())
				    rectf.Inflate(- Format.Stroke().Width()/ 2, - Format.Stroke().Width()/ 2);

                // const_7 or const_9 move the whole rectangle right by the font spacing without
                // narrowing it, while const_0 or const_8 pull in only the right edge. With X = 47,
                // Width = 118 and delta 4, the right edge ends at 169 or at 161.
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
}
