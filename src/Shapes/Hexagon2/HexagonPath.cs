using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Hexagon2
{
	internal class HexagonPath : bjf.ShapeBase
	{
		internal HexagonPath(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
		{
		}

		/// <summary>
		/// Builds a closed outline with one rounded end and one pointed end, facing the way
		/// ShapeData.index selects.
		/// </summary>
		internal override GraphicsPath GetOutline(RectangleF bounds)
		{
			float x = bounds.X;
			float y = bounds.Y;
			float width = bounds.Width;
			float height = bounds.Height;
			GraphicsPath graphicsPath = new GraphicsPath();
			// Indexes 1 and 2 round the right end, 3 and 4 round the left end. Any other index
			// adds no segments, so the path is closed with nothing in it.
			switch (this.ShapeData.index)
			{
			case 1:
			case 2:
				// The right half of an ellipse one third as wide as the bounds sits in the last
				// third. For width 120 its box spans x+80 to x+120, and the straight edges run
				// between x+20 and x+100, meeting at the point (x, y+h/2).
				graphicsPath.AddArc(x + 2f * width / 3f, y, width / 3f, height, 270f, 180f);
				graphicsPath.AddLine(x + 5f * width / 6f, y + height, x + width / 6f, y + height);
				graphicsPath.AddLine(x + width / 6f, y + height, x, y + height / 2f);
				graphicsPath.AddLine(x, y + height / 2f, x + width / 6f, y);
				graphicsPath.AddLine(x + width / 6f, y, x + 5f * width / 6f, y);
				break;
			case 3:
			case 4:
				// The mirrored case draws the left half of the same ellipse in the first third,
				// from the bottom point over to the top point, and puts the point at x+width.
				graphicsPath.AddArc(x, y, width / 3f, height, 90f, 180f);
				graphicsPath.AddLine(x + width / 6f, y, x + 5f * width / 6f, y);
				graphicsPath.AddLine(x + 5f * width / 6f, y, x + width, y + height / 2f);
				graphicsPath.AddLine(x + width, y + height / 2f, x + 5f * width / 6f, y + height);
				graphicsPath.AddLine(x + 5f * width / 6f, y + height, x + width / 6f, y + height);
				break;
			}
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
}
