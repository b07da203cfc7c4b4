using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Slanted
{
	/// <summary>
	/// Builds a parallelogram that fits the bounds and slants one way or the other, as
	/// ShapeData.index chooses. The origin comes from ihn and iho, while bounds supplies only the
	/// size.
	/// </summary>
	internal class SlantedQuadPath : bjf.ShapeBase
	{
		internal SlantedQuadPath(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
		{
		}

		internal override GraphicsPath GetOutline(RectangleF bounds)
		{
			PointF[] array = new PointF[4];
			// The slant is 21% of the shorter side, so a 100 by 40 box is inset by 8.4 whatever
			// its width.
			float inset = 0.21f * Math.Min(bounds.Width, bounds.Height);
			switch (this.ShapeData.index)
			{
			// In cases 1 and 3 the top edge starts one inset in and the bottom edge ends one inset
			// short, so the shape leans right. Cases 2 and 4 lean left.
			case 1:
			case 3:
				array[0] = new PointF(inset + this.ihn, this.iho);
				array[1] = new PointF(bounds.Width + this.ihn, this.iho);
				array[2] = new PointF(bounds.Width - inset + this.ihn, bounds.Height + this.iho);
				array[3] = new PointF(this.ihn, bounds.Height + this.iho);
				break;
			case 2:
			case 4:
				array[0] = new PointF(this.ihn, this.iho);
				array[1] = new PointF(bounds.Width - inset + this.ihn, this.iho);
				array[2] = new PointF(bounds.Width + this.ihn, bounds.Height + this.iho);
				array[3] = new PointF(inset + this.ihn, bounds.Height + this.iho);
				break;
			}
			GraphicsPath graphicsPath = new GraphicsPath();
			// With any other index all four points stay at (0,0), giving a polygon with no area.
			graphicsPath.AddPolygon(array);
			return graphicsPath;
		}
	}
}
