/*
 * Draws a box with a two-segment bent line and a bar beside it, then its label. Three points come
 * from Format.juh.kcd, in 1/100000 of Width() or Height(), or from defaults. The box is moved
 * right or down by however far any point sticks out left or above, and IsFlipped()/IsGrouped()
 * mirror x or y and swap which overhang applies. Draw calls DrawText last, which recomputes the
 * same shift for the label rectangle.
 */
namespace Diagrams.Chevrons
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	
	internal class ChevronRenderer: ShapeRendering5.ShapeRenderer
	{
		internal ChevronRenderer(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
		{
		}

		
		internal override void  Draw()
		{
			// Draw runs only when atbg(12480) returns true, the opposite sense to DrawText, which
			// returns early when its own flag is true.
			if (Config2.FeatureFlags.atbg(12480))
			{
				System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
				float x, Y, w, h;
				float x1 = 0, x2 = 0, x3 = 0, y1 = 0, y2 = 0, y3 = 0;
				x = Format.Left();
				Y = Format.Top();
				w = Format.Width();
				h = Format.Height();
				
				if (Format.juh != null)
					if (Format.juh.kcd.Count > 0)
					{
						// Draw takes x1 = kcd[5] and x3 = kcd[1], while DrawText takes x1 = kcd[1]
						// and x3 = kcd[5]. Only the min and max of the three points feed the
						// shift, so both end up with the same box position. Six entries are read.
						x1 = (float) (System.Convert.ToSingle(Format.juh.kcd[5]) / 100000.0) * (float) Format.Width();
						x2 = (float) (System.Convert.ToSingle(Format.juh.kcd[3]) / 100000.0) * (float) Format.Width();
						x3 = (float) (System.Convert.ToSingle(Format.juh.kcd[1]) / 100000.0) * (float) Format.Width();
						y1 = (float) (System.Convert.ToSingle(Format.juh.kcd[4]) / 100000.0) * (float) Format.Height();
						y2 = (float) (System.Convert.ToSingle(Format.juh.kcd[2]) / 100000.0) * (float) Format.Height();
						y3 = (float) (System.Convert.ToSingle(Format.juh.kcd[0]) / 100000.0) * (float) Format.Height();
					}
					else
					{
						// On a 120 by 80 shape: x1 about -56, x2 about -20, x3 about -10, y1 = 90,
						// y2 = y3 = 15.
						x1 = (float) - 0.46667 * Format.Width();
						x2 = (float) - 0.16667 * Format.Width();
						x3 = (float) - 0.08333 * Format.Width();
						y1 = (float) 1.125 * Format.Height();
						y2 = (float) 0.1875 * Format.Height();
						y3 = (float) 0.1875 * Format.Height();
					}
				else
				{
					x1 = (float) - 0.46667 * Format.Width();
					x2 = (float) - 0.16667 * Format.Width();
					x3 = (float) - 0.08333 * Format.Width();
					y1 = (float) 1.125 * Format.Height();
					y2 = (float) 0.1875 * Format.Height();
					y3 = (float) 0.1875 * Format.Height();
				}
				// Those give outx1 of about -56 and outy2 = 90, so widthExpanse is about 56 and
				// heightExpanse is 10.
				float outx1 = System.Math.Min(x2, System.Math.Min(x1, x3));
				float outx2 = System.Math.Max(x2, System.Math.Max(x1, x3));
				float outy1 = System.Math.Min(y2, System.Math.Min(y1, y3));
				float outy2 = System.Math.Max(y2, System.Math.Max(y1, y3));
				float widthExpanse = 0, heightExpanse = 0, xDisplacement = 0, yDisplacement = 0;
				if (outx1 < 0) widthExpanse = -outx1;
				if (outx2 > w) xDisplacement = (float) outx2 - w;
				if (outy2 > h) heightExpanse = (float) outy2 - h;
				if (outy1 < 0) yDisplacement = (float) -outy1;

				// Flipped, x becomes about 176, 140 and 130, all right of the box, and
				// widthExpanse drops to 0.
				if (Format.IsFlipped())
				{
					x1 = -x1 + w;
					x2 = -x2 + w;
	                x3 = -x3 + w;

					widthExpanse = xDisplacement ;
				}

				// Grouped, y becomes -10, 65 and 65, and yDisplacement takes the 10 that stuck out
				// below.
				if (Format.IsGrouped())
				{
					y1 = -y1 + h;
	                y2 = -y2 + h;
	                y3 = -y3 + h;

					yDisplacement = heightExpanse;
				}

                System.Drawing.RectangleF tmpr = new System.Drawing.RectangleF(x + widthExpanse, Y + yDisplacement, w, h);
				System.Drawing.Drawing2D.GraphicsPath brushPath = new System.Drawing.Drawing2D.GraphicsPath();
				brushPath.AddRectangle(tmpr);
				
				System.Drawing.Brush tmpb = App.Diagrams.Rendering.DiagramRenderer.CreatePathBrush(Format.Style(), brushPath);
				System.Drawing.Pen p = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(Format.Stroke());

				// The fill is skipped when Style().method_0() is true; the pointer and bar are drawn
				// regardless.
				if (!Format.Style().GetIsNone())
				{
					gp.AddRectangle(tmpr);
					Graphics.FillPath(tmpb, gp);
				}

				// The path goes from point 1 to 2, then 2 to 3, then a vertical at x3 over the
				// box's height. With unflipped defaults the line starts at x, bends at x + 36 and
				// ends at x + 46, where the bar sits, left of the box at x + 56.
				Graphics.imethod_16(p, x + x1 + widthExpanse, Y + y1 + yDisplacement, x + x2 + widthExpanse, Y + y2 + yDisplacement);
				Graphics.imethod_16(p, x + x2 + widthExpanse, Y + y2 + yDisplacement, x + x3 + widthExpanse, Y + y3 + yDisplacement);
				Graphics.imethod_16(p, x + x3 + widthExpanse, Y + yDisplacement, x + x3 + widthExpanse, Y + h + yDisplacement);
				DrawText();
			}
		}
		
		internal override void DrawText()
		{
			// When atbg(12484) returns true no label is drawn.
			if (Config2.FeatureFlags.atbg(12484))
				return ;
			float x, Y, w, h;
			float x1 = 0, x2 = 0, x3 = 0, y1 = 0, y2 = 0, y3 = 0;
			x = Format.Left();
			Y = Format.Top();
			w = Format.Width();
			h = Format.Height();
			if (Format.juh != null && Format.juh.kcd.Count > 0)
			{
				x1 = (float) (System.Convert.ToSingle(Format.juh.kcd[1]) / 100000.0) * (float) Format.Width();
				x2 = (float) (System.Convert.ToSingle(Format.juh.kcd[3]) / 100000.0) * (float) Format.Width();
				x3 = (float) (System.Convert.ToSingle(Format.juh.kcd[5]) / 100000.0) * (float) Format.Width();
				y1 = (float) (System.Convert.ToSingle(Format.juh.kcd[0]) / 100000.0) * (float) Format.Height();
				y2 = (float) (System.Convert.ToSingle(Format.juh.kcd[2]) / 100000.0) * (float) Format.Height();
				y3 = (float) (System.Convert.ToSingle(Format.juh.kcd[4]) / 100000.0) * (float) Format.Height();
			}
			else
			{
				x1 = ((float) - 0.46667) * Format.Width();
				x2 = ((float) - 0.16667) * Format.Width();
				x3 = ((float) - 0.08333) * Format.Width();
				y1 = ((float) 1.125) * Format.Height();
				y2 = ((float) 0.1875) * Format.Height();
				y3 = ((float) 0.1875) * Format.Height();
			}
			// These are the same bounds as in Draw, whatever order the kcd pairs were read in.
			float outx1 = System.Math.Min(x1, System.Math.Min(x2, x3));
			float outx2 = System.Math.Max(x1, System.Math.Max(x2, x3));
			float outy1 = System.Math.Min(y1, System.Math.Min(y2, y3));
			float outy2 = System.Math.Max(y1, System.Math.Max(y2, y3));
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
				widthExpanse = xDisplacement ;
			}
			if (Format.IsGrouped())
			{
				y1 = -y1 + h;
	            y2 = -y2 + h;
	            y3 = -y3 + h;
				yDisplacement = heightExpanse;
			}

            System.Drawing.RectangleF rectf = new System.Drawing.RectangleF(x + widthExpanse, Y + yDisplacement, w, h);
			// Each edge moves in by half of Width() unless method_0() is true; Width() of 2 takes 2
			// off width and height.
			if (!Format.Stroke().IsEmpty())
			    rectf.Inflate(- Format.Stroke().Width()/ 2, - Format.Stroke().Width()/ 2);

            // const_7 or const_9 shift the rectangle right by the font spacing and keep its width;
            // const_0 or const_8 narrow it from the right by the same amount; any other value
            // leaves it unchanged.
            float delta = App.Diagrams.Rendering.DiagramRenderer.GetFontSpacing(Format.Font());

			if (Format.StartArrow() == Shapes8.TextAlignment.const_7 || Format.StartArrow() == Shapes8.TextAlignment.const_9)
			{
				rectf.X = rectf.X + delta;
			}
			else if (Format.StartArrow() == Shapes8.TextAlignment.const_0 || Format.StartArrow() == Shapes8.TextAlignment.const_8)
			{
				rectf.Width = rectf.Width - delta;
			}
			
			// DrawLabel receives the Format as well as each of its parts.
			App.Diagrams.Rendering.DiagramRenderer.DrawLabel(Graphics, Format, rectf, Format.Text(), Format.Shadow(), Format.Font(), Format.Color(), Format.StartArrow(), Format.EndArrow());
		}
	}
}
