/*
 * Builds, rather than draws, one GraphicsPath holding a box, a three-segment line through four
 * points and a vertical bar, and draws the label separately. CreatePath places the figure from the
 * rect it is given but scales the point offsets by Format.Width() and Format.Height(). Points come
 * from Format.juh.kcd, in 1/100000 of size, or from defaults. The box is moved right or down by
 * any overhang to the left or above, and IsFlipped()/IsGrouped() mirror x or y and swap which
 * overhang applies. DrawText repeats that computation from Format.Left() and Top() to place the
 * label.
 */
namespace Diagrams.Shapes
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	
	internal class OutlineRenderer: ShapeRendering5.ShapeRenderer
	{
		internal OutlineRenderer(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
		{
		}

		
		internal override GraphicsPath CreatePath(System.Drawing.RectangleF rect)
		{
			System.Drawing.Drawing2D.GraphicsPath gp;
			// When atbg(12456) returns true the caller gets null instead of a path.
			if (Config2.FeatureFlags.atbg(12456))
				return null;
			
			gp = new System.Drawing.Drawing2D.GraphicsPath();
			
			float x = rect.X;
			float Y = rect.Y;
			float w = rect.Width;
			float h = rect.Height;
			float x1 = 0;
			float x2 = 0;
			float x3 = 0;
			float x4 = 0;
			float y1 = 0;
			float y2 = 0;
			float y3 = 0;
			float y4 = 0;
			float tmp;
			
			if (Format.juh != null)
				if (Format.juh.kcd.Count > 0)
				{
					// x comes from odd indexes 1 to 7 and y from even indexes 0 to 6, each divided
					// by 100000 and scaled by Format's size rather than rect's; eight entries are
					// read.
					x1 = (float) (System.Convert.ToSingle(Format.juh.kcd[1]) / 100000.0) * Format.Width();
					x2 = (float) (System.Convert.ToSingle(Format.juh.kcd[3]) / 100000.0) * Format.Width();
					x3 = (float) (System.Convert.ToSingle(Format.juh.kcd[5]) / 100000.0) * Format.Width();
					x4 = (float) (System.Convert.ToSingle(Format.juh.kcd[7]) / 100000.0) * Format.Width();
					y1 = (float) (System.Convert.ToSingle(Format.juh.kcd[0]) / 100000.0) * Format.Height();
					y2 = (float) (System.Convert.ToSingle(Format.juh.kcd[2]) / 100000.0) * Format.Height();
					y3 = (float) (System.Convert.ToSingle(Format.juh.kcd[4]) / 100000.0) * Format.Height();
					y4 = (float) (System.Convert.ToSingle(Format.juh.kcd[6]) / 100000.0) * Format.Height();
				}
				else
				{
					// On a 120 by 80 shape: x1 about -10, x2 = x3 at about -20, x4 about -10.70,
					// y1 = y2 = 15, y3 = 80, and y4 about 90.37.
					x1 = (float) - 0.08333 * Format.Width();
					x2 = (float) - 0.16667 * Format.Width();
					x3 = (float) - 0.16667 * Format.Width();
					x4 = (float) - 0.08918 * Format.Width();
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
				x4 = (float) - 0.08918 * Format.Width();
				y1 = (float) 0.1875 * Format.Height();
				y2 = (float) 0.1875 * Format.Height();
				y3 = (float) 1 * Format.Height();
				y4 = (float) 1.12963 * Format.Height();
			}

			// Bounds cover all four points; the defaults give outx1 about -20 and outy2 about
			// 90.37, so widthExpanse is about 20 and heightExpanse about 10.37.
			float outx1 = System.Math.Min(x3, System.Math.Min(x1, x2));
			tmp = System.Math.Min(x4, outx1);
			outx1 = tmp;
			float outx2 = System.Math.Max(x3, System.Math.Max(x1, x2));
			outx2 = System.Math.Max(x4, outx2);
			float outy1 = System.Math.Min(y3, System.Math.Min(y1, y2));
			outy1 = System.Math.Min(y4, outy1);
			float outy2 = System.Math.Max(y3, System.Math.Max(y1, y2));
			outy2 = System.Math.Max(y4, outy2);

			float widthExpanse = 0, heightExpanse = 0, xDisplacement = 0, yDisplacement = 0;

			if (outx1 < 0) widthExpanse = -outx1;
			if (outx2 > w) xDisplacement = (float) outx2 - w;
			if (outy2 > h) heightExpanse = (float) outy2 - h;
			if (outy1 < 0) yDisplacement = (float) -outy1;

			// Flipped, every default x lands right of the box and widthExpanse falls to 0.
			if (Format.IsFlipped())
            {
                x1 = -x1 + w;
                x2 = -x2 + w;
                x3 = -x3 + w;
                x4 = -x4 + w;
                widthExpanse = xDisplacement;
            }

			// Grouped, y4 becomes about -10.37 and the box drops by that same amount.
			if (Format.IsGrouped())
            {
                y1 = -y1 + h;
                y2 = -y2 + h;
                y3 = -y3 + h;
                y4 = -y4 + h;
                yDisplacement = heightExpanse;
            }

            // The box is positioned from rect.X and rect.Y, not from Format.Left() and Top() as in
            // DrawText.
            System.Drawing.RectangleF tmpr = new System.Drawing.RectangleF(x + widthExpanse, Y + yDisplacement, w, h);
			
			gp.AddRectangle(tmpr);

			gp.AddLine(x + x1 + widthExpanse, Y + y1 + yDisplacement, x + x2 + widthExpanse, Y + y2 + yDisplacement);
            // StartFigure begins a new figure, so the next segment is not joined to the end of the
            // previous one by a connecting line.
            gp.StartFigure();
			gp.AddLine(x + x2 + widthExpanse, Y + y2 + yDisplacement, x + x3 + widthExpanse, Y + y3 + yDisplacement);
            gp.StartFigure();
			gp.AddLine(x + x3 + widthExpanse, Y + y3 + yDisplacement, x + x4 + widthExpanse, Y + y4 + yDisplacement);
            gp.StartFigure();
			// This adds the vertical bar at x1 over the box's full height.
			gp.AddLine(x + x1 + widthExpanse, Y + yDisplacement, x + x1 + widthExpanse, Y + h + yDisplacement);
			return gp;
		}
		
		internal override void DrawText()
		{
			// No label is drawn when atbg(12460) returns true.
			if (Config2.FeatureFlags.atbg(12460))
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
				x4 = ((float) - 0.08918) * Format.Width();
				y1 = ((float) 0.1875) * Format.Height();
				y2 = ((float) 0.1875) * Format.Height();
				y3 = ((float) 1) * Format.Height();
				y4 = ((float) 1.12963) * Format.Height();
			}
			float outx1 = System.Math.Min(x1, System.Math.Min(x2, x3));
			outx1 = System.Math.Min(x4, outx1);
			float outx2 = System.Math.Max(x1, System.Math.Max(x2, x3));
			outx2 = System.Math.Max(x4, outx2);
			// These are the same bounds as in CreatePath, grouped differently.
			float outy1 = System.Math.Min(y2, System.Math.Min(y1, y3));
			outy1 = System.Math.Min(y4, outy1);
			float outy2 = System.Math.Max(y2, System.Math.Max(y1, y3));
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
			    widthExpanse = xDisplacement;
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
			// Unless method_0() is true, each edge moves in by half of Width(); a Width() of 4 takes 4
			// off both width and height.
			if (!Format.Stroke().IsEmpty())
			    rectf.Inflate(- Format.Stroke().Width()/ 2, - Format.Stroke().Width()/ 2);

            // const_7 or const_9 move the rectangle right by the font spacing at its full width;
            // const_0 or const_8 trim that spacing off its right side instead.
            float delta = App.Diagrams.Rendering.DiagramRenderer.GetFontSpacing(Format.Font());

			if (Format.StartArrow() == Shapes8.TextAlignment.const_7 || Format.StartArrow() == Shapes8.TextAlignment.const_9)
			{
				rectf.X = rectf.X + delta;
			}
			else if (Format.StartArrow() == Shapes8.TextAlignment.const_0 || Format.StartArrow() == Shapes8.TextAlignment.const_8)
			{
				rectf.Width = rectf.Width - delta;
			}
			
			// The text, shadow, font and color are all taken from Format and passed as separate
			// arguments.
			App.Diagrams.Rendering.DiagramRenderer.DrawLabel(Graphics, Format, rectf, Format.Text(), Format.Shadow(), Format.Font(), Format.Color(), Format.StartArrow(), Format.EndArrow());
		}
	}
}
