/*
 * Builds an 11-point polygon in Format.Bounds() at (left, top): a box spanning the full height
 * with a centred arrow extending sideways from it. ZOrder 1 or 2 puts the box at the left with the
 * arrow pointing right; 3 or 4 puts it at the right with the arrow pointing left. kcd values scale
 * the shaft width, head half-width and head length against the shorter side, and the box width k
 * against the width.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace App.Shapes.Pentagon
{
	internal class PentagonArrowShape : ShapeRendering5.ShapeRenderer
	{
		#region 构造方法
		internal PentagonArrowShape(Graphics2.RenderContext el,float X坐标,float Y坐标,Diagramming.DiagramShape gt):base(el,X坐标,Y坐标,gt)
		{
		}
		#endregion

		#region 重写方法
		internal override GraphicsPath CreatePath(RectangleF rect)
		{
			float left= TextInsetTop;
			float top= TextInsetRight;
			float alllength=this.Format.Bounds().Width;
			float allwidth=this.Format.Bounds().Height;
			float w=0f, f=0f, l=0f,k=0f;
			float bias=0f,hx=0f,hy=0f,ostart=0f,oend=0f;
			float nNumberX=Math.Min(alllength, allwidth);
			
			if (Format.extra != null)
				if (Format.extra.kcd.Count > 0)
				{
                    w = nNumberX * (Convert.ToSingle(Format.extra.kcd[0]) / 100000);
					f = Format.extra.kcd.Count > 1 ? nNumberX * Convert.ToSingle(Format.extra.kcd[1]) / 100000 : nNumberX * 0.25f;
					l = Format.extra.kcd.Count > 2 ? nNumberX * Convert.ToSingle(Format.extra.kcd[2]) / 100000 : nNumberX * 0.25f;
                    k = Format.extra.kcd.Count > 3 ? alllength * Convert.ToSingle(Format.extra.kcd[3]) / 100000 : alllength * 0.64616f;
				}
				else
				{
					w = nNumberX *0.25f;
					f = nNumberX *0.25f;
					l = nNumberX *0.25f;
					k = alllength *0.64616f;
				}
			else
			{
				w = nNumberX *0.25f;
				f = nNumberX *0.25f;
				l = nNumberX *0.25f;
				k = alllength *0.64616f;
			}
			// For 200 wide by 100 tall with kcd 25000, 25000, 25000, 50000: k is 100, hx 175, hy
			// 25, ostart 37.5 and oend 62.5. The box covers x 0 to 100, the shaft y 37.5 to 62.5
			// out to x 175, and the head y 25 to 75 with its tip at (200, 50).
			bias = k;
			hx = alllength - l;
			hy = allwidth / 2 - f;
			ostart = allwidth / 2 - w / 2;
			oend = ostart + w;
			GraphicsPath gp0 = new GraphicsPath();
			PointF[] pt = new PointF[11];
			switch (Format.ZOrder)
			{
				case 1: case 2:
					pt[0] = new PointF(left, top);
					pt[1] = new PointF(left + bias, top);
					pt[2] = new PointF(left + bias, top + ostart);
					pt[3] = new PointF(left + hx, top + ostart);
					pt[4] = new PointF(left + hx, top + hy);
					pt[5] = new PointF(left + alllength, top + allwidth / 2);
					pt[6] = new PointF(left + hx, top + allwidth - hy);
					pt[7] = new PointF(left + hx, top + oend);
					pt[8] = new PointF(left + bias, top + oend);
					pt[9] = new PointF(left + bias, top + allwidth);
					pt[10] = new PointF(left, top + allwidth);
					gp0.AddPolygon(pt);
					break;
				// Here the head's base sits l from the left edge, and the box fills the rightmost
				// k of the width.
				case 3: case 4:
                    pt[0] = new PointF(left+alllength - bias, top );
                    pt[1] = new PointF(left+ alllength , top );
                    pt[2] = new PointF(left+alllength,  top+allwidth);
                    pt[3] = new PointF(left+alllength - bias,  top+allwidth);
                    pt[4] = new PointF(left+alllength - bias, top + allwidth-ostart);
                    pt[5] = new PointF(left + l, top + allwidth-ostart);
                    pt[6] = new PointF(left + l, top + allwidth - hy);
					pt[7] = new PointF(left, top + allwidth / 2);
                    pt[8] = new PointF(left + l, top + hy);
                    pt[9] = new PointF(left + l, top + ostart);
                    pt[10] = new PointF(left+alllength - bias,top+ostart);
					gp0.AddPolygon(pt);
					break;
			}
			// Any other ZOrder adds no figure, so an empty path is returned.
			return gp0;
		}
		#endregion
	}
}
