/*
 * Builds a horizontal block arrow in rect from seven AddLine segments closed into one figure;
 * ZOrder 1 or 2 points it right, 3 or 4 points it left. The first kcd value sets the shaft
 * thickness h1 as a fraction of the height, and the second sets the head length. Both are in
 * 1/100000 units and default to 50000. Two degenerate settings are checked before ZOrder and
 * return simpler paths.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.Shapes.Tab
{
	internal class TabShape : ShapeRendering5.ShapeRenderer
	{
		#region 构造方法
		internal TabShape(Graphics2.RenderContext el,float X坐标,float Y坐标,Diagramming.DiagramShape gt):base(el,X坐标,Y坐标,gt)
		{
		}
		#endregion

		#region 重写方法
        internal override GraphicsPath CreatePath(RectangleF rect)
        {
            float h1=1f,h2=1f;
            PointF[] pt=new PointF[7];
			GraphicsPath path = new GraphicsPath();
			// htw is the width-to-height ratio, forced to 1 when the shape is taller than wide. As
			// a result, the head length rect.Width - h2 comes out as the shorter side times the
			// second value over 100000.
			float htw=rect.Width/rect.Height;
			if (Format.extra != null)
                if (Format.extra.kcd.Count > 0)
				{
                    h1 = rect.Height * Convert.ToSingle(Format.extra.kcd[0]) / 100000;
					if (rect.Width < rect.Height)
						htw = 1;
					h2 = rect.Width * (1f - (Format.extra.kcd.Count > 1 ? Convert.ToSingle(Format.extra.kcd[1]) : 50000f) / (100000f * htw));
				}
				else
				{
					h1 = rect.Height*0.5f;
					if (rect.Width < rect.Height)
						htw = 1;
					// For 200 by 100 with the defaults, h1 is 50 and htw is 2. h2 is then 200 × (1
					// − 0.25) = 150, so the head is 50 long and the shaft spans y 25 to 75.
					h2 = rect.Width * (1f - 50000f/( 100000f*htw));
				}
			else
			{
				h1 = rect.Height*0.5f;
				if (rect.Width < rect.Height)
					htw = 1;
				h2 = rect.Width * (1f - 50000f /(100000f*htw));
			}

	
			// With no shaft and a zero-length head, the result is an open path: a line across the
			// middle plus the right edge split at its midpoint.
			if(h1<=0&&h2==rect.Width)
			{
				pt[0] = new PointF(rect.X,rect.Height/2 + rect.Y);
				pt[1] = new PointF(rect.Width + rect.X,rect.Y);
				pt[2] = new PointF(rect.Width + rect.X,rect.Height/2 + rect.Y);
				pt[3] = new PointF(rect.Width + rect.X,rect.Height + rect.Y);
				path.AddLine(pt[0], pt[2]);
				path.AddLine(pt[1], pt[2]);
				path.AddLine(pt[2], pt[3]);
				return path;
			}
			// With no shaft and a head filling the whole width, the result is a closed triangle
			// pointing right, whatever the ZOrder.
			if(h1<=0&&h2<=0)
			{
				pt[0] = new PointF(rect.X,rect.Y);
				pt[1] = new PointF(rect.Width + rect.X,rect.Height/2 + rect.Y);
				pt[2] = new PointF(rect.X,rect.Height + rect.Y);
				path.AddLine(pt[0], pt[1]);
				path.AddLine(pt[1], pt[2]);
				path.AddLine(pt[2], pt[0]);
				return path;
			}
			// A ZOrder outside 1 to 4 leaves every point at (0, 0), so all seven segments lie at
			// (0, 0).
			switch (Format.ZOrder)
			{
				case 1:
					pt[0] = new PointF(rect.X, (rect.Height - h1) / 2 + rect.Y);
					pt[1] = new PointF((h2) + rect.X, (rect.Height - h1) / 2 + rect.Y);
					pt[2] = new PointF((h2) + rect.X, rect.Y);
					pt[3] = new PointF(rect.Width + rect.X, rect.Height/2 + rect.Y);
					pt[4] = new PointF((h2) + rect.X,  rect.Height + rect.Y);
					pt[5] = new PointF((h2) + rect.X, rect.Height - (rect.Height - h1) / 2+ rect.Y);
					pt[6] = new PointF(rect.X, rect.Height - (rect.Height - h1)/ 2 + rect.Y);
					break;
				case 2:
					pt[0] = new PointF(rect.X,(rect.Height - h1) / 2 + rect.Y);
					pt[1] = new PointF((h2) + rect.X, (rect.Height - h1) / 2 + rect.Y);
					pt[2] = new PointF((h2) + rect.X, rect.Y);
					pt[3] = new PointF(rect.Width + rect.X, rect.Height/2 + rect.Y);
					pt[4] = new PointF((h2) + rect.X,  rect.Height + rect.Y);
					pt[5] = new PointF((h2) + rect.X, rect.Height - (rect.Height - h1) / 2+ rect.Y);
					pt[6] = new PointF(rect.X, rect.Height - (rect.Height - h1)/ 2 + rect.Y);
					break;
				// This mirrors case 1: the tip is at the left middle, the head spans x 0 to
				// rect.Width - h2, and the shaft runs from there to the right edge.
				case 3:
					pt[0] = new PointF(rect.X, rect.Height /2+ rect.Y);
					pt[1] = new PointF(rect.Width - h2 + rect.X, rect.Y);
					pt[2] = new PointF(rect.Width - h2 + rect.X,  (rect.Height - h1) / 2 + rect.Y);
					pt[3] = new PointF(rect.Width + rect.X,(rect.Height - h1) / 2 + rect.Y);
					pt[4] = new PointF(rect.Width + rect.X, (rect.Height - h1) / 2 + h1+ rect.Y);
					pt[5] = new PointF(rect.Width - h2 + rect.X, rect.Height - (rect.Height - h1) / 2+ rect.Y);
					pt[6] = new PointF(rect.Width - h2 + rect.X, rect.Height + rect.Y);
					break;
				case 4:
					pt[0] = new PointF(rect.X, rect.Height /2 + rect.Y);
					pt[1] = new PointF(rect.Width - h2 + rect.X, rect.Y);
					pt[2] = new PointF(rect.Width - h2 + rect.X,  (rect.Height - h1) / 2 + rect.Y);
					pt[3] = new PointF(rect.Width + rect.X,(rect.Height - h1) / 2 + rect.Y);
					pt[4] = new PointF(rect.Width + rect.X, (rect.Height - h1) / 2 + h1+ rect.Y);
					pt[5] = new PointF(rect.Width - h2 + rect.X, rect.Height - (rect.Height - h1) / 2+ rect.Y);
					pt[6] = new PointF(rect.Width - h2 + rect.X, rect.Height + rect.Y);
					break;
			}
			path.AddLine(pt[0], pt[1]);
			path.AddLine(pt[1], pt[2]);
			path.AddLine(pt[2], pt[3]);
			path.AddLine(pt[3], pt[4]);
			path.AddLine(pt[4], pt[5]);
			path.AddLine(pt[5], pt[6]);
			path.AddLine(pt[6], pt[0]);
			path.CloseFigure();
			return path;
		}
		#endregion
	}
}
