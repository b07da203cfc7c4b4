/*
 * Builds a four-sided outline with three straight edges and one Bezier edge. ShapeData.index picks
 * which side is curved and which way the curve leans. Any index outside 1 to 4 leaves the path
 * empty before it is closed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Shield
{
	internal class ShieldPath : bjf.ShapeBase
	{
		internal ShieldPath(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
		{
		}

		internal override GraphicsPath GetOutline(RectangleF bounds)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			PointF[] array = new PointF[4];
			PointF farControl;
			PointF nearControl;
			// Within each case the Bezier joins one corner at 80% (or 20%) of the height to
			// another at 93% (or 7%). The control point on the corner's own level always sits next
			// to the 80%/20% end, and the control 13% beyond the bounds next to the other end.
			switch (this.ShapeData.index)
			{
			// Flat top, curved bottom, with the left side lower. For height 100 the curve runs
			// from y+80 on the right to y+93 on the left with its far control at y+113. The curve
			// itself peaks at about y+99, so it stays inside the bounds.
			case 1:
				array[0] = new PointF(bounds.X, bounds.Y);
				array[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
				array[2] = new PointF(bounds.X + bounds.Width, bounds.Y + 0.8f * bounds.Height);
				array[3] = new PointF(bounds.X, bounds.Y + 0.93f * bounds.Height);
				farControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height * 1.13f);
				nearControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.8f * bounds.Height);
				graphicsPath.AddLine(array[0], array[1]);
				graphicsPath.AddLine(array[1], array[2]);
				graphicsPath.AddBezier(array[2], nearControl, farControl, array[3]);
				graphicsPath.AddLine(array[3], array[0]);
				break;
			// Curved top and flat bottom. The curve goes from y+7 at the left to y+20 at the right
			// for height 100, pulled up by a control at y−13.
			case 2:
				array[0] = new PointF(bounds.X, bounds.Y + bounds.Height * 0.07f);
				array[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.2f);
				array[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
				array[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
				farControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y - bounds.Height * 0.13f);
				nearControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.2f * bounds.Height);
				graphicsPath.AddBezier(array[0], farControl, nearControl, array[1]);
				graphicsPath.AddLine(array[1], array[2]);
				graphicsPath.AddLine(array[2], array[3]);
				graphicsPath.AddLine(array[3], array[0]);
				break;
			// Like case 2 but mirrored, with the left corner at 20% and the right corner at 7%, so
			// the control order is reversed.
			case 3:
				array[0] = new PointF(bounds.X, bounds.Y + bounds.Height * 0.2f);
				array[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.07f);
				array[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
				array[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
				farControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y - bounds.Height * 0.13f);
				nearControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.2f * bounds.Height);
				graphicsPath.AddBezier(array[0], nearControl, farControl, array[1]);
				graphicsPath.AddLine(array[1], array[2]);
				graphicsPath.AddLine(array[2], array[3]);
				graphicsPath.AddLine(array[3], array[0]);
				break;
			// Like case 1 but mirrored: the right corner drops to 93% and the left corner sits at
			// 80%.
			case 4:
				array[0] = new PointF(bounds.X, bounds.Y);
				array[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
				array[2] = new PointF(bounds.X + bounds.Width, bounds.Y + 0.93f * bounds.Height);
				array[3] = new PointF(bounds.X, bounds.Y + 0.8f * bounds.Height);
				farControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height * 1.13f);
				nearControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.8f * bounds.Height);
				graphicsPath.AddLine(array[0], array[1]);
				graphicsPath.AddLine(array[1], array[2]);
				graphicsPath.AddBezier(array[2], farControl, nearControl, array[3]);
				graphicsPath.AddLine(array[3], array[0]);
				break;
			}
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
}
