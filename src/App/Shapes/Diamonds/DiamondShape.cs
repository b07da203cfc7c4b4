/*
 * Supplies the path for a diamond shape: a closed four-sided figure through the midpoints of the
 * sides of a box with rc's width and height. The figure is placed at the cox/coy origin rather
 * than at rc's own position.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagram;
using Graphics2;
using bjf;

namespace App.Shapes.Diamonds
{
	internal class DiamondShape : ShapeBase
	{
		internal DiamondShape(RenderContext ctx_, float cox_, float coy_, Shape shape_) : base(ctx_, cox_, coy_, shape_)
		{
		}

		internal override GraphicsPath CreateDiamondPath(RectangleF rc)
		{
			GraphicsPath gp;
			PointF[] pts = new PointF[4];
			{
				pts[0] = new PointF(rc.Width / 2.0f + cox, coy);
				pts[1] = new PointF(rc.Width + cox, rc.Height / 2.0f + coy);
				pts[2] = new PointF(rc.Width / 2.0f + cox, rc.Height + coy);
				pts[3] = new PointF(cox, rc.Height / 2.0f + coy);
			}

			gp = new GraphicsPath();
			gp.AddLine(pts[0], pts[1]);
			gp.AddLine(pts[1], pts[2]);
			gp.AddLine(pts[2], pts[3]);
			gp.AddLine(pts[3], pts[0]);
			gp.CloseFigure();
			return gp;
		}
	}
}
