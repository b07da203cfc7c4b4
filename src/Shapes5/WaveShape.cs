/*
 * Builds the outline of a wave shape inside the box taken from ShapeData. The outline is one
 * closed figure: two wavy horizontal edges joined by straight sides. Adjustment values from
 * ShapeData.selection.iil use a 21600-unit grid that is scaled to the box. fi is the wave
 * amplitude, scaled by the height, and fd is a horizontal shift, scaled by the width. Each edge
 * spans tang = cx - 2|fd|, so one edge sits flush with a side while the other is moved over by
 * 2|fd|. Comparing GetIsHighlighted with GetIsVisible picks one of two mirror-image layouts.
 */
using System;
using System.Drawing;// For Graphic and drawing classes.
using System.Drawing.Drawing2D;
using System.Web;
using System.Windows.Forms;

namespace Shapes5
{
	internal class WaveShape : bjf.ShapeBase
	{
		internal WaveShape(Graphics2.RenderContext g, float xPap, float yPap, Diagram.Shape rendShape):base(g, xPap, yPap, rendShape)
		{
		}

		/// <summary>
		/// The bounds argument is not used. The geometry always comes from ShapeData.
		/// </summary>
		internal override GraphicsPath BuildPath( RectangleF bounds )
		{
			float bx = ShapeData.GetLeft();
			float by = ShapeData.GetTop();
			float cx = ShapeData.GetWidth();
			float cy = ShapeData.GetHeight();
			return BuildWavePath(bx, by, cx, cy);
		}

		public GraphicsPath BuildWavePath(float bx, float by, float cx, float cy)
		{
			GraphicsPath list = null;
			float fi = 0;
			float fd = 0;
			float tang = 0;
			// With feature flag 12060 set, no path is built and null is returned.
			if (Config2.FeatureFlags.atbg(12060)) return list;
			list = new GraphicsPath();
			fi = 0;
			fd = 0;
			// No adjustments, or more than two, give the default amplitude of 2880 and no shift. A
			// single value is an amplitude if its id is 327 and a shift otherwise. Two values are
			// an amplitude followed by a shift.
			switch (ShapeData.selection.iil.Count)
			{
				default:
					fi = 2880 * cy / 21600;
					fd = 0 * cx / 21600;
					break;
				case 1:
					if (((ayg.ShapeOption)ShapeData.selection.iil[0]).GetId() == 327)
					{
						fi = Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.iil[0]).GetValue()) * cy / 21600;
						fd = 0 * cx / 21600;
					}
					else
					{
						fi = 2880 * cy / 21600;
						// The shift is measured from 10800. For example, with cx = 216, a value of
						// 12960 gives fd = 2160 * 216 / 21600 = 21.6.
						fd = ((Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.iil[0]).GetValue()) - 10800) ) * cx / 21600;
					}
					break;
				case 2:
					fi = Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.iil[0]).GetValue()) * cy / 21600;
					fd = ((Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.iil[1]).GetValue())- 10800)) * cx / 21600;
					break;
			}
			// Continuing that example, tang = 216 - 43.2 = 172.8. Each edge is two Bezier arcs,
			// each tang / 2 = 86.4 wide.
			tang = cx - 2 * (float)(Math.Abs(fd));
			// With the default amplitude and cy = 108, fi = 2880 * 108 / 21600 = 14.4, so the top
			// edge waves around by + 14.4 and the bottom edge around by + cy - 14.4. In this
			// branch with fd >= 0, the top edge starts at the left side and the bottom edge ends
			// 2|fd| from it. When fd < 0, the top edge is the one moved right instead.
			if (ShapeData.GetIsHighlighted() == ShapeData.GetIsVisible()) if (fd >= 0)
			{
				list.AddBezier(bx, by + fi, bx + (tang / 4), by - (2*fi), bx + (1 * tang / 4), by + (4*fi),  bx + (tang/2), by + (fi));
				list.AddBezier(bx + (1*tang/2), by + fi, bx + (1*tang/2) + (tang / 4), by - (2*fi), bx + (1*tang/2) + (1 * tang / 4), by + (4*fi),	bx + tang, by + fi);
				list.AddBezier(bx + cx, by + cy - fi, bx + (2*(float)(Math.Abs(fd))) + (3*tang/4), by + cy + (2*fi), bx + (2 * (float)(Math.Abs(fd))) + (3*tang/4),  by + cy - (4*fi), bx + (2 * (float)(Math.Abs(fd))) + (tang/2), by + cy - fi);
				list.AddBezier(bx + (2 * (float)(Math.Abs(fd))) + (tang/2), by + cy - fi, bx + (2 * (float)(Math.Abs(fd))) + (1 * tang / 4), by + cy + (2*fi), bx + (2 * (float)(Math.Abs(fd))) + (1 * tang / 4),  by + cy - (4*fi), bx + (2 * (float)(Math.Abs(fd))), by + cy - fi);
				list.CloseFigure();
			}
			else
			{
				list.AddBezier(bx + 2*(float)(Math.Abs(fd)), by + fi, 
					bx + 2 * (float)(Math.Abs(fd)) + (tang / 4), by - (2*fi), 
					bx + 2 * (float)(Math.Abs(fd)) + (1 * tang / 4), by + (4*fi),  
					bx + 2 * (float)(Math.Abs(fd)) + (tang/2), by + (fi));
				list.AddBezier(bx + 2 * (float)(Math.Abs(fd)) + (1*tang/2), by + fi, 
					bx + 2 * (float)(Math.Abs(fd)) + (1*tang/2) + (tang / 4), by - (2*fi), 
					bx + 2 * (float)(Math.Abs(fd)) + (1*tang/2) + (1 * tang / 4), by + (4*fi),
					bx + cx, by + fi);
				list.AddBezier(bx + tang, by + cy - fi, bx + (3*tang/4), by + cy + (2*fi), bx + (3*tang/4), by + cy - (4*fi), bx + (tang/2), by + cy - fi);
				list.AddBezier(bx + (tang/2), by + cy - fi, bx + (1 * tang / 4), by + cy + (2*fi), bx + (1 * tang / 4), by + cy - (4*fi), bx, by + cy - fi);
				list.CloseFigure();
			}
			else
			{
				// The same edge placements, mirrored: with fd >= 0 the top edge is shifted right
				// and drawn from right to left, and the bottom edge starts at the left side.
				if (fd >= 0)
				{
					list.AddBezier(bx + cx, by + fi, bx + 2 * (float)(Math.Abs(fd)) + (3*tang/4), by - (2*fi), bx + 2 * (float)(Math.Abs(fd)) + (3*tang/4),  by + (4*fi), bx + 2 * (float)(Math.Abs(fd)) + (tang/2), by + fi);
					list.AddBezier(bx + 2 * (float)(Math.Abs(fd)) + (1*tang/2), by + fi, bx + 2 * (float)(Math.Abs(fd)) + (tang / 4), by - (2*fi), bx + 2 * (float)(Math.Abs(fd)) + (tang / 4),  by + (4*fi), bx + 2 * (float)(Math.Abs(fd)), by + fi);
					list.AddBezier(bx, by + cy - fi, bx + (tang / 4), by + cy + (2*fi), bx + (tang / 4),  by + cy - (4*fi), bx + (tang/2), by + cy - fi);
					list.AddBezier(bx + (tang/2), by + cy - fi, bx + (3*tang/4), by + cy + (2*fi), bx + (3*tang/4),  by + cy - (4*fi), bx + tang, by + cy - fi);
					list.CloseFigure();
				}
				else
				{
					list.AddBezier(bx + tang, by + fi, bx + (3*tang/4), by - (2*fi), bx + (3*tang/4), by + (4*fi),  bx + (tang/2), by + fi);
					list.AddBezier(bx + (tang/2), by + fi, bx + (1 * tang / 4), by - (2*fi), bx + (1 * tang / 4), by + (4*fi), bx, by + fi);
					list.AddBezier(bx + 2 * (float)(Math.Abs(fd)), by + cy - fi, bx + 2 * (float)(Math.Abs(fd)) + (tang / 4), by + cy + (2*fi), bx + 2 * (float)(Math.Abs(fd)) + (tang / 4), by + cy - (4*fi), bx + 2 * (float)(Math.Abs(fd)) + (tang/2), by + cy - fi);
					list.AddBezier(bx + 2 * (float)(Math.Abs(fd)) + (tang/2), by + cy - fi, bx + 2 * (float)(Math.Abs(fd)) + (3*tang/4), by + cy + (2*fi), bx + 2 * (float)(Math.Abs(fd)) + (3*tang/4),  by + cy - (4*fi), bx + cx, by + cy - fi);
					list.CloseFigure();
				}
			}
			return list;
		}
	}
}
