/*
 * Builds a 32-point starburst path. Tips lie on the ellipse inscribed in the rectangle every 11.25
 * degrees, and valleys lie on a smaller concentric ellipse at 5.625 + 11.25i degrees. The valley
 * size comes from the first option in ShapeData.selection.iil, or from a default factor when that
 * list is empty.
 */
namespace Shapes.Sunburst32
{
	internal class Sunburst32Shape : bjf.ShapeBase
	{
		internal Sunburst32Shape(Graphics2.RenderContext context, float left, float top, Diagram.Shape shape) : base(context, left, top, shape)
		{
		}
		internal override System.Drawing.Drawing2D.GraphicsPath BuildPath(System.Drawing.RectangleF rec)
		{
			float num = rec.X;
			float num2 = rec.Y;
			float num3 = rec.Width;
			float num4 = rec.Height;
			float num5 = 0f;
			if (ShapeData.selection.iil.Count > 0)
			{
				// The valley ellipse height works out to 2*num5 = num4*(1 - v/10800). A v of 0
				// keeps it equal to the outer ellipse, and 10800 collapses the valleys to the
				// center.
				num5 = num4 / 2f * (1f - System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.iil[0]).GetValue()) / 10800f);
			}
			else
			{
				num5 = num4 / 2f * 0.7708333f;
			}
			float num6 = rec.Height / 2f - num5;
			float height = num4 - 2f * num6;
			float width = height * num3 / num4;
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			System.Drawing.PointF[] array = new System.Drawing.PointF[3];
			// Each coordinate is truncated to int. After 32 passes of tip, valley, tip, the path
			// ends at 360 degrees, back on the first tip.
			for (int i = 0; i < 32; i++)
			{
				array[0] = new System.Drawing.PointF((float)(int)(num + num3 / 2f + System.Math.Cos(cco.AngleMath2.DegreesToRadians((double)i * 11.25)) * (double)num3 / 2.0), (float)(int)(num2 + num4 / 2f + -System.Math.Sin(cco.AngleMath2.DegreesToRadians((double)i * 11.25)) * (double)num4 / 2.0));
				array[2] = new System.Drawing.PointF((float)(int)(num + num3 / 2f + System.Math.Cos(cco.AngleMath2.DegreesToRadians((double)(i + 1) * 11.25)) * (double)num3 / 2.0), (float)(int)(num2 + num4 / 2f + -System.Math.Sin(cco.AngleMath2.DegreesToRadians((double)(i + 1) * 11.25)) * (double)num4 / 2.0));
				array[1] = new System.Drawing.PointF((float)(int)(num + num3 / 2f + System.Math.Cos(cco.AngleMath2.DegreesToRadians(5.625 + (double)i * 11.25)) * (double)width / 2.0), (float)(int)(num2 + num4 / 2f + -System.Math.Sin(cco.AngleMath2.DegreesToRadians(5.625 + (double)i * 11.25)) * (double)height / 2.0));
				graphicsPath.AddLine(array[0], array[1]);
				graphicsPath.AddLine(array[1], array[2]);
			}
			return graphicsPath;
		}
	}
}
