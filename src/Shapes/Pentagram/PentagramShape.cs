/*
 * Builds a five-pointed star fitted to the rectangle. It points up for ShapeData.index 1 or 4 and
 * is flipped vertically for 2 or 3. The outer ellipse is enlarged so the extreme tips land on the
 * rectangle's edges. Five passes then add tip, valley, tip line pairs, with each coordinate
 * truncated to a whole number. Any other index returns an empty path.
 */
namespace Shapes.Pentagram
{
	internal class PentagramShape : bjf.ShapeBase
	{
		internal PentagramShape(Graphics2.RenderContext context, float left, float top, Diagram.Shape shape) : base(context, left, top, shape)
		{
		}
		internal override System.Drawing.Drawing2D.GraphicsPath BuildPath(System.Drawing.RectangleF rec)
		{
			float num = rec.X;
			float num2 = rec.Y;
			float num3 = rec.Width;
			float num4 = rec.Height;
			float num7 = 0f;
			num7 = num4 / 2f * 0.4f;
			// Tips sit at 18 + 72k degrees. The top tip is at 90 and the lowest two are sin 54
			// below center, so a height of 2h/(1 + sin 54) spans exactly h. Dividing width by cos
			// 18 likewise puts the side tips on the left and right edges.
			num4 = (float)(2.0 * (double)num4 / (1.0 + System.Math.Sin(cco.AngleMath2.DegreesToRadians(54.0))));
			num3 = (float)((double)num3 / System.Math.Cos(cco.AngleMath2.DegreesToRadians(18.0)));
			// Valley ellipse: num6 = num4 - 2*(0.3*h + 6). For a 100x100 rectangle, num4 = 110.56,
			// num3 = 105.15, num6 = 38.56 and num8 = 36.67, which keeps the outer ellipse's
			// aspect.
			float num5 = rec.Height / 2f - num7 + 6f;
			float num6 = num4 - 2f * num5;
			float num8 = num6 * num3 / num4;
			// Shifting x left by num3*(1 - cos 18)/2 makes num + num3/2 equal rec.X + rec.Width/2,
			// so the widened ellipse stays centered.
			num = (float)((double)num - (double)num3 * (1.0 - System.Math.Cos(cco.AngleMath2.DegreesToRadians(18.0))) / 2.0);
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			System.Drawing.PointF[] array = new System.Drawing.PointF[3];
			switch (ShapeData.index)
			{
			case 1:
			case 4:
				for (int j = 0; j < 5; j++)
				{
					array[0] = new System.Drawing.PointF((float)(int)(num + num3 / 2f + System.Math.Cos(cco.AngleMath2.DegreesToRadians((double)(18 + j * 72))) * (double)num3 / 2.0), (float)(int)(num2 + num4 / 2f + -System.Math.Sin(cco.AngleMath2.DegreesToRadians((double)(18 + j * 72))) * (double)num4 / 2.0));
					array[1] = new System.Drawing.PointF((float)(int)(num + num3 / 2f + System.Math.Cos(cco.AngleMath2.DegreesToRadians((double)(54 + j * 72))) * (double)num8 / 2.0), (float)(int)(num2 + num4 / 2f + -System.Math.Sin(cco.AngleMath2.DegreesToRadians((double)(54 + j * 72))) * (double)num6 / 2.0));
					array[2] = new System.Drawing.PointF((float)(int)(num + num3 / 2f + System.Math.Cos(cco.AngleMath2.DegreesToRadians((double)(18 + (j + 1) * 72))) * (double)num3 / 2.0), (float)(int)(num2 + num4 / 2f + -System.Math.Sin(cco.AngleMath2.DegreesToRadians((double)(18 + (j + 1) * 72))) * (double)num4 / 2.0));
					graphicsPath.AddLine(array[0], array[1]);
					graphicsPath.AddLine(array[1], array[2]);
				}
				break;
			case 2:
			case 3:
				for (int i = 0; i < 5; i++)
				{
					// Each y becomes rec.Y + rec.Height minus the upright offset. The tip that
					// sits on the top edge in the other branch therefore lands on the bottom edge.
					array[0] = new System.Drawing.PointF((float)(int)(num + num3 / 2f + System.Math.Cos(cco.AngleMath2.DegreesToRadians((double)(18 + i * 72))) * (double)num3 / 2.0), (float)(int)(num2 + rec.Height - (num4 / 2f + -System.Math.Sin(cco.AngleMath2.DegreesToRadians((double)(18 + i * 72))) * (double)num4 / 2.0)));
					array[1] = new System.Drawing.PointF((float)(int)(num + num3 / 2f + System.Math.Cos(cco.AngleMath2.DegreesToRadians((double)(54 + i * 72))) * (double)num8 / 2.0), (float)(int)(num2 + rec.Height - (num4 / 2f + -System.Math.Sin(cco.AngleMath2.DegreesToRadians((double)(54 + i * 72))) * (double)num6 / 2.0)));
					array[2] = new System.Drawing.PointF((float)(int)(num + num3 / 2f + System.Math.Cos(cco.AngleMath2.DegreesToRadians((double)(18 + (i + 1) * 72))) * (double)num3 / 2.0), (float)(int)(num2 + rec.Height - (num4 / 2f + -System.Math.Sin(cco.AngleMath2.DegreesToRadians((double)(18 + (i + 1) * 72))) * (double)num4 / 2.0)));
					graphicsPath.AddLine(array[0], array[1]);
					graphicsPath.AddLine(array[1], array[2]);
				}
				break;
			}
			return graphicsPath;
		}
	}
}
