/*
 * Draws a right-pointing arrow led by two narrow vertical bars inside a Format.Width() by
 * Format.Height() box at (left, top). Up to two kcd values set the band thickness and the head
 * length, and the bar sizes scale with the shorter side. The fill pass runs before the outline
 * pass, each only when the style or stroke allows it, and base.DrawText runs last so the text sits
 * on top.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Graphics2;
using Diagramming;
using ShapeRendering5;
using App.Diagrams.Rendering;
namespace App.Drawing.Battery
{
	class BatteryIcon : ShapeRenderer
	{
		#region 构造方法
		internal BatteryIcon(RenderContext el, float X坐标,float Y坐标 ,DiagramShape gs)
			: base(el,X坐标,Y坐标,gs)
		{
		}
		#endregion

		#region 重写方法
		internal override void Draw()
		{
			float left= TextInsetTop;
			float top= TextInsetRight;
			
			float alllength=Format.Width();
			float allwidth=Format.Height();
			float h=0f, j=0f;
			float nNumberX=Math.Min(alllength, allwidth);
			RectangleF rt0=new RectangleF(left, top, alllength, allwidth);
			GraphicsPath gp0 = new GraphicsPath();
			gp0.AddRectangle(rt0);
			Brush bh=DiagramRenderer.CreatePathBrush(this.Format.Style(),gp0);
			Pen pe=DiagramRenderer.CreateLinePen(Format.Stroke());
			if (Format.extra != null)
				if (Format.extra.kcd.Count > 0)
				{
					// kcd values are in 1/100000 of the shorter side, so 50000 gives half of it; a
					// missing second value falls back to half.
					h = nNumberX * (Convert.ToSingle(Format.extra.kcd[0]) / 100000);
					j = Format.extra.kcd.Count > 1 ? nNumberX * Convert.ToSingle(Format.extra.kcd[1]) / 100000 : nNumberX / 2;
				}
				else
				{
					h = nNumberX / 2;
					j = nNumberX / 2;
				}
			else
			{
				h = nNumberX / 2;
				j = nNumberX / 2;
			}


			// For a 200 by 100 box with no kcd: x2 is 150 and h2 is 25, so the band spans y 25 to
			// 75 and the head runs from x 150 to its tip at (200, 50).
			float x2=(alllength-j);
			float h2=(allwidth-h)/2;
			float h2a=allwidth-2*h2;
			float alllength2=alllength>allwidth?allwidth:alllength;
			float h1=0.03333f*alllength2;
			float j1=0.06065f*alllength2;


			// The bars share the band's vertical extent so they line up with the shaft.
			RectangleF rt1=new RectangleF(left, top+h2, h1, h2a);
			RectangleF rt2=new RectangleF(left + 0.06444f*alllength2,  top+h2, j1, h2a);
			PointF[] pt0=new PointF[7];
			GraphicsPath gp1=new GraphicsPath();
			pt0[0] = new PointF(left + 0.15777f * alllength2, top + h2);
			pt0[1] = new PointF(left +  x2, top + h2);
			pt0[2] = new PointF(left +  x2, top);
			pt0[3] = new PointF(left + alllength, top + allwidth / 2);
			pt0[4] = new PointF(left + x2, top + allwidth);
			pt0[5] = new PointF(left + x2, top + allwidth - h2);
			pt0[6] = new PointF(left + 0.15777f * alllength2, top + allwidth - h2);
			gp1.AddPolygon(pt0);
			if (!Format.Style().GetIsNone())
			{
				Graphics.iba(bh, rt1);
				Graphics.iba(bh, rt2);
				Graphics.FillPath(bh, gp1);
				
			}
			if (!Format.Stroke().IsEmpty())
			{
				Graphics.DrawRectangle(pe, left, top + h2, h1, h2a);
				Graphics.DrawRectangle(pe, left + 0.06444f * alllength2, top + h2, j1, h2a);
				Graphics.imethod_18(pe, gp1);
				
			}
			base.DrawText();
		}
		#endregion
	}
}
