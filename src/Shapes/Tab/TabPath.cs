using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Tab
{
	/// <summary>
	/// Builds a tab outline: flat on one side, with the other half of the bounds rounded by a
	/// half-ellipse as wide as the whole box. ShapeData.index chooses the side, and any value
	/// outside 1 to 4 leaves the path empty.
	/// </summary>
	internal class TabPath : bjf.ShapeBase
	{
		internal TabPath(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
		{
		}

		internal override GraphicsPath GetOutline(RectangleF bounds)
		{
			float x = bounds.X;
			float y = bounds.Y;
			float width = bounds.Width;
			float height = bounds.Height;
			GraphicsPath graphicsPath = new GraphicsPath();
			switch (this.ShapeData.index)
			{
			case 1:
			case 2:
				graphicsPath.AddLine(x, y, x + 0.5f * width, y);
				// Because the arc box is the full bounds, its right half starts at the middle. For
				// width 100 the flat part covers x to x+50 and the curve bulges out to x+100.
				graphicsPath.AddArc(x, y, width, height, 270f, 180f);
				graphicsPath.AddLine(x + width / 2f, y + height, x, y + height);
				graphicsPath.AddLine(x, y + height, x, y);
				break;
			case 3:
			case 4:
				// The mirrored case rounds the left half, drawing from the bottom middle round to
				// the top middle, then along the flat right side.
				graphicsPath.AddArc(x, y, width, height, 90f, 180f);
				graphicsPath.AddLine(x + width / 2f, y, x + width, y);
				graphicsPath.AddLine(x + width, y, x + width, y + height);
				graphicsPath.AddLine(x + width, y + height, x + width / 2f, y + height);
				break;
			}
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
}
