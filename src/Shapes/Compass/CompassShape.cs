/*
 * Builds a four-pointed star path. Tips lie on the ellipse inscribed in the rectangle at 0, 90,
 * 180 and 270 degrees, and valleys lie on a smaller concentric ellipse at the 45-degree angles
 * between them. The valley size comes from the first entry of ShapeData.selection.iil when one
 * exists, otherwise from a built-in factor.
 */
namespace Shapes.Compass
{
	internal class CompassShape : bjf.ShapeBase
	{
		internal CompassShape(Graphics2.RenderContext context, float left, float top, Diagram.Shape shape) : base(context, left, top, shape)
		{
		}
		internal override System.Drawing.Drawing2D.GraphicsPath BuildPath(System.Drawing.RectangleF rec)
		{
			float num = rec.X;
			float num2 = rec.Y;
			float width = rec.Width;
			float height = rec.Height;
			float num3 = 0f;
			if (ShapeData.selection.iil.Count > 0)
			{
				// With option value v, the valley ellipse height num5 works out to height*(1 -
				// v/10800). A v of 0 matches the outer ellipse, and 10800 collapses the valleys to
				// the center.
				num3 = height / 2f * (1f - System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.iil[0]).GetValue()) / 10800f);
			}
			else
			{
				num3 = height / 2f * 0.24898148f;
			}
			float num4 = height / 2f - num3;
			float num5 = height - 2f * num4;
			// For height 100, width 200 and the default factor: num3 = 12.45, num5 = 24.9 and
			// width2 = 49.8, matching the rectangle's aspect.
			float width2 = num5 * width / height;
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			System.Drawing.PointF[] array = new System.Drawing.PointF[3];
			// Sines are negated because screen y grows downward. Each pass adds tip, valley, tip,
			// and pass 3 ends at 360 degrees, which is the first tip.
			for (int i = 0; i < 4; i++)
			{
				array[0] = new System.Drawing.PointF((float)(num + width / 2f + System.Math.Cos(cco.AngleMath2.DegreesToRadians((double)(i * 90))) * (double)width / 2.0), (float)(num2 + height / 2f + -System.Math.Sin(cco.AngleMath2.DegreesToRadians((double)(i * 90))) * (double)height / 2.0));
				array[1] = new System.Drawing.PointF((float)(num + width / 2f + System.Math.Cos(cco.AngleMath2.DegreesToRadians((double)(45 + i * 90))) * (double)width2 / 2.0), (float)(num2 + height / 2f + -System.Math.Sin(cco.AngleMath2.DegreesToRadians((double)(45 + i * 90))) * (double)num5 / 2.0));
				array[2] = new System.Drawing.PointF((float)(num + width / 2f + System.Math.Cos(cco.AngleMath2.DegreesToRadians((double)((i + 1) * 90))) * (double)width / 2.0), (float)(num2 + height / 2f + -System.Math.Sin(cco.AngleMath2.DegreesToRadians((double)((i + 1) * 90))) * (double)height / 2.0));
				graphicsPath.AddLine(array[0], array[1]);
				graphicsPath.AddLine(array[1], array[2]);
			}
			return graphicsPath;
		}
	}
}
