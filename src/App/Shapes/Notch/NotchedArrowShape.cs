/*
 * Builds an 11-point polygon in Format.Bounds() at (left, top): a box spanning the full width with
 * a centred arrow leading out of it. ZOrder 2 or 3 puts the box on top with the arrow pointing
 * down; 1 or 4 puts it at the bottom with the arrow pointing up. kcd values scale the shaft width,
 * head half-width and head length against the shorter side, and the box depth k against the
 * height.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace App.Shapes.Notch
{
	 internal class NotchedArrowShape :ShapeRendering5.ShapeRenderer
	{
		 #region 构造方法
		 internal NotchedArrowShape(Graphics2.RenderContext el,float X坐标,float Y坐标,Diagramming.DiagramShape gt):base(el,X坐标,Y坐标,gt)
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
             float nNumberX = Math.Min(alllength, allwidth);
             if (Format.extra != null)
                 if (Format.extra.kcd.Count > 0)
                 {
                     w = nNumberX * (Convert.ToSingle(Format.extra.kcd[0]) / 100000);
                     f = Format.extra.kcd.Count > 1 ? nNumberX * Convert.ToSingle(Format.extra.kcd[1]) / 100000 : nNumberX * 0.25f;
                     l = Format.extra.kcd.Count > 2 ? nNumberX * Convert.ToSingle(Format.extra.kcd[2]) / 100000 : nNumberX * 0.25f;
                     k = Format.extra.kcd.Count > 3 ? allwidth * Convert.ToSingle(Format.extra.kcd[3]) / 100000 : allwidth * 0.66019f;
                 }
                 else
                 {
                     w = nNumberX * 0.25f;
                     f = nNumberX * 0.25f;
                     l = nNumberX * 0.25f;
                     k = allwidth * 0.66019f;
                 }
             else
             {
                 w = nNumberX * 0.25f;
                 f = nNumberX * 0.25f;
                 l = nNumberX * 0.25f;
                 k = allwidth * 0.66019f;
             }
			 // For 100 wide by 200 tall with kcd 25000, 25000, 25000, 50000: k is 100, hx 175, hy
			 // 25, ostart 37.5 and oend 62.5. The box spans y 0 to 100, the shaft x 37.5 to 62.5
			 // down to y 175, and the head x 25 to 75 with its tip at (50, 200).
			 bias = k;
			 hx = allwidth - l;
			 hy = alllength / 2 - f;
			 ostart = alllength / 2 - w / 2;
			 oend = ostart + w;
			 
			 PointF[] pt = new PointF[11];
			 GraphicsPath gp0 = new GraphicsPath();
			 switch (Format.ZOrder)
			 {
				 case 2: case 3:
					pt[0] = new PointF(left, top);
					pt[1] = new PointF(left, top + bias);
					pt[2] = new PointF(left + ostart, top + bias);
					pt[3] = new PointF(left + ostart, top + hx);
					pt[4] = new PointF(left + hy, top + hx);
					pt[5] = new PointF(left + alllength / 2, top + allwidth);
					pt[6] = new PointF(left + alllength - hy, top + hx);
					pt[7] = new PointF(left + oend, top + hx);
					pt[8] = new PointF(left + oend, top + bias);
					pt[9] = new PointF(left + alllength, top + bias);
					pt[10] = new PointF(left + alllength, top);
					break;
				 // This is the vertical mirror: the box fills the bottom k of the height and the
				 // head's base sits l below the top.
				 case 1: case 4:
					pt[0] = new PointF(left, top+allwidth - bias);
					pt[1] = new PointF(left + ostart, top + allwidth - bias);
					pt[2] = new PointF(left + ostart, top + l);
					pt[3] = new PointF(left + hy, top + l);
					pt[4] = new PointF(left + alllength / 2, top );
					pt[5] = new PointF(left + alllength - hy, top + l);
					pt[6] = new PointF(left + oend, top + l);
					pt[7] = new PointF(left + oend, top + allwidth - bias);
					pt[8] = new PointF(left+alllength, top + allwidth - bias);
					pt[9] = new PointF(left+alllength, top + allwidth);
					pt[10] = new PointF(left, top+ allwidth);
					break;
			 }
			 // With any other ZOrder the array keeps its default points, so the polygon is 11
			 // points all at (0, 0).
			 gp0.AddPolygon(pt);
			 return gp0;
		 }
		 #endregion
	}
}
