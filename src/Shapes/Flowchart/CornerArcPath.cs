/*
 * Builds a closed bent-arrow outline from fixed fractions of the rectangle: a stem up the left, a
 * rounded turn across the top, and a head pointing down on the right. When atbg returns true,
 * every length stays zero and the same path calls still run.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Shapes.Flowchart
{
	internal class CornerArcPath : bjf.ShapeBase
	{
		internal CornerArcPath(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
		{
		}

		internal override GraphicsPath BuildPath(RectangleF rect)
		{
			float x = 0f;
			float y = 0f;
			float width = 0f;
			float height = 0f;
			float num = 0f;
			float num2 = 0f;
			float num3 = 0f;
			float num4 = 0f;
			float num5 = 0f;
			float num6 = 0f;
			float num7 = 0f;
			bool flag = Config2.FeatureFlags.atbg(11704);
			if (!flag)
			{
				x = rect.X;
				y = rect.Y;
				width = rect.Width;
				height = rect.Height;
				num = width * 0.28f;
				num2 = height * 0.26f;
				num3 = width * 0.28f;
				num4 = height * 0.28f;
				num5 = width * 0.4f;
				num6 = height * 0.36f;
				num7 = height * 0.66f;
				// num3 is zero only for a zero-width rect. In that case the stem thickness becomes
				// a quarter of the outline width and the head has no depth.
				bool flag2 = num3 == 0f;
				if (flag2)
				{
					num = this.ihl.GetOutlineStyle().GetWidth() / 4f;
					num4 = 0f;
				}
			}
			GraphicsPath graphicsPath = new GraphicsPath();
			// On a 100 by 100 rect at the origin, num8 is 14 and num9 is 46, and the inner arcs
			// have radii 12 by 10. The head's base spans x 44 to 100 at y 38, with its tip at
			// (72,66).
			float num8 = num3 - num / 2f;
			float num9 = x + (width - num5 - num8);
			float num10 = num5 - num;
			float num11 = num6 - num2;
			graphicsPath.AddArc(x, y, num5 * 2f, num6 * 2f, 180f, 90f);
			graphicsPath.AddLine(x + num5, y, num9, y);
			graphicsPath.AddArc(num9 - num5, y, 2f * num5, 2f * num6, 270f, 90f);
			graphicsPath.AddLine(x + (width - num8), y + num6, x + (width - num8), y + (num7 - num4));
			graphicsPath.AddLine(x + (width - num8), y + (num7 - num4), x + width, y + (num7 - num4));
			graphicsPath.AddLine(x + width, y + (num7 - num4), x + (width - num3), y + num7);
			graphicsPath.AddLine(x + (width - num3), y + num7, x + width - 2f * num3, y + (num7 - num4));
			graphicsPath.AddLine(x + width - 2f * num3, y + (num7 - num4), x + (width - 2f * num3) + num8, y + (num7 - num4));
			graphicsPath.AddArc(num9 - num10, y + num2, 2f * num10, 2f * num11, 0f, -90f);
			graphicsPath.AddArc(x + num, y + num2, 2f * num10, 2f * num11, 270f, -90f);
			graphicsPath.AddLine(x + num, y + num6, x + num, y + height);
			graphicsPath.AddLine(x + num, y + height, x, y + height);
			graphicsPath.AddLine(x, y + height, x, y + num6);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
}
