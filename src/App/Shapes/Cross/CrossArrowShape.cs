/*
 * Builds the outline of a four-way arrow inside rect as one 24-point polygon: a plus-shaped body
 * with a head at the top, right, bottom and left. Up to three kcd values from Format.extra set the
 * arm thickness, the head half-width and the head length. Each is in 1/100000 of the shorter side
 * and defaults to a quarter of it. Nothing is drawn here; the path is only returned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.Shapes.Cross
{
	internal class CrossArrowShape : ShapeRendering5.ShapeRenderer
	{
		#region 构造方法
		internal CrossArrowShape(Graphics2.RenderContext el,float X坐标,float Y坐标,Diagramming.DiagramShape gt):base(el,X坐标,Y坐标,gt)
		{
		}
		#endregion

		#region 重写方法
		internal override GraphicsPath CreatePath(RectangleF rect)
		{
			float alllength=rect.Width;
			float allwidth=rect.Height;
			float fSlen=0f,f2len=0f,f6len=0f;
			float nTempToInHorHeight=0f,nTempToInWidth=0f,nTempToOutWidth=0f;
			float nNumberX=Math.Min(alllength, allwidth);
			if (Format.extra != null)
				if (Format.extra.kcd.Count > 0)
				{
					fSlen = nNumberX * (Convert.ToSingle(Format.extra.kcd[0]) / 100000);
					f2len = Format.extra.kcd.Count > 1 ? nNumberX * Convert.ToSingle(Format.extra.kcd[1]) / 100000 : nNumberX * 0.25f;
					f6len = Format.extra.kcd.Count > 2 ? nNumberX * Convert.ToSingle(Format.extra.kcd[2]) / 100000 : nNumberX * 0.25f;
				}
				else
				{
					fSlen = nNumberX * 0.25f;
					f2len = nNumberX * 0.25f;
					f6len = nNumberX * 0.25f;
				}
			else
			{
				fSlen = nNumberX * 0.25f;
				f2len = nNumberX * 0.25f;
				f6len = nNumberX * 0.25f;
			}

			// For 100 by 100 with the defaults (all 25), the top head spans x 25 to 75
			// (nTempToInHorHeight to nTempToOutHor). The vertical arm spans x 37.5 to 62.5
			// (nTempToInWidth to nTempToOutWidth).
			nTempToInHorHeight = alllength / 2 - f2len;
			nTempToInWidth = alllength / 2 - fSlen/2;
			nTempToOutWidth = nTempToInWidth + fSlen;
			// nTempToWing is how far a head reaches past its arm on each side. This makes every
			// head's half-width equal f2len, whether the head is horizontal or vertical; in the
			// example it is 12.5.
			float nTempToWing = f2len - fSlen/2;
			float nTempToOutHor = alllength - nTempToInHorHeight;
			float nTempX = rect.X;
			float nTempY = rect.Y;

			// Points run clockwise on screen from the top head: the right tip is pt[7], the bottom
			// tip pt[13] and the left tip pt[19], then the path climbs back up the left side of
			// the top arm.
			PointF[] pt = new PointF[24];
			pt[0] = new PointF(nTempX + nTempToInHorHeight, nTempY + f6len);
			pt[1] = new PointF(nTempX + alllength / 2, nTempY + 0);
			pt[2] = new PointF(nTempX + nTempToOutHor, nTempY + f6len);
			pt[3] = new PointF(nTempX + nTempToOutWidth, nTempY + f6len);
			pt[4] = new PointF(nTempX + nTempToOutWidth, nTempY + allwidth/ 2 -fSlen/2);
			pt[5] = new PointF(nTempX + alllength - f6len, nTempY + allwidth/ 2 -fSlen/2);
			pt[6] = new PointF(nTempX + alllength - f6len, nTempY + allwidth / 2 - fSlen/2- nTempToWing);
			pt[7] = new PointF(nTempX + alllength, nTempY + allwidth/ 2);
			pt[8] = new PointF(nTempX + alllength - f6len, nTempY + allwidth / 2 + fSlen/2 + nTempToWing);
			pt[9] = new PointF(nTempX + alllength - f6len, nTempY + allwidth / 2 + fSlen/2);
			pt[10] = new PointF(nTempX + nTempToOutWidth, nTempY + allwidth / 2+ fSlen/2);
			pt[11] = new PointF(nTempX + nTempToOutWidth, nTempY + allwidth- f6len);
			pt[12] = new PointF(nTempX + nTempToOutHor, nTempY + allwidth- f6len);
			pt[13] = new PointF(nTempX + alllength / 2, nTempY + allwidth);
			pt[14] = new PointF(nTempX + nTempToInHorHeight, nTempY + allwidth- f6len);
			pt[15] = new PointF(nTempX + nTempToInHorHeight + nTempToWing, nTempY + allwidth- f6len);
			pt[16] = new PointF(nTempX + nTempToInHorHeight + nTempToWing, nTempY + allwidth / 2 + fSlen/2);
			pt[17] = new PointF(nTempX + f6len, nTempY + allwidth / 2 + fSlen/2);
			pt[18] = new PointF(nTempX + f6len, nTempY + allwidth / 2 + fSlen/2+ nTempToWing);
			pt[19] = new PointF(nTempX + 0, nTempY + allwidth /2);
			pt[20] = new PointF(nTempX + f6len, nTempY + allwidth / 2 - fSlen/2 - nTempToWing);
			pt[21] = new PointF(nTempX + f6len, nTempY + allwidth / 2 - fSlen/2);
			pt[22] = new PointF(nTempX + nTempToInHorHeight + nTempToWing, nTempY + allwidth / 2 - fSlen/2);
			pt[23] = new PointF(nTempX + nTempToInHorHeight + nTempToWing, nTempY + f6len);
			GraphicsPath str = new GraphicsPath();
			str.AddPolygon(pt);
			return str;
		}
		#endregion
	}
}
