using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Triangle
{
	/// <summary>
	/// Builds a triangle that fills the width and height of the bounds, pointing up or down as
	/// ShapeData.index chooses. The origin is taken from ihn and iho, not from bounds.
	/// </summary>
	internal class TrianglePath : bjf.ShapeBase
	{
		internal TrianglePath(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
		{
		}

		internal override GraphicsPath GetOutline(RectangleF bounds)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			PointF[] array = new PointF[3];
			float halfWidth = bounds.Width / 2f;
			switch (this.ShapeData.index)
			{
			// Cases 1 and 4 put the tip at the top centre with the base along the bottom. Cases 2
			// and 3 put the base along the top with the tip at the bottom centre, for example at
			// ihn + 40 for width 80.
			case 1:
			case 4:
				array[0] = new PointF(halfWidth + this.ihn, this.iho);
				array[1] = new PointF(bounds.Width + this.ihn, bounds.Height + this.iho);
				array[2] = new PointF(this.ihn, bounds.Height + this.iho);
				break;
			case 2:
			case 3:
				array[0] = new PointF(this.ihn, this.iho);
				array[1] = new PointF(bounds.Width + this.ihn, this.iho);
				array[2] = new PointF(halfWidth + this.ihn, bounds.Height + this.iho);
				break;
			}
			// Any other index leaves all three points at (0,0), so the three lines have no length.
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
}
