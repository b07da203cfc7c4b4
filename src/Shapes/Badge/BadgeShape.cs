/*
 * Builds a fixed 24-vertex closed outline scaled into whatever rectangle the base class passes to
 * BuildPath. Each stored pair of fractions is multiplied by the rectangle's width and height and
 * offset by its corner. The resulting points go to GraphicsPath.AddPolygon as a single figure.
 */
namespace Shapes.Badge
{
	internal class BadgeShape : bjf.ShapeBase
	{
		internal BadgeShape(Graphics2.RenderContext context, float left, float top, Diagram.Shape shape) : base(context, left, top, shape)
		{
		}
		/// <summary>
		/// Every vertex is (x + fx*width, y + fy*height) with fx and fy between 0 and 1, so the
		/// outline stretches without keeping its proportions. For a 200x100 rectangle at (10,20),
		/// vertex 0 lands at (13, 30.5).
		/// </summary>
		internal override System.Drawing.Drawing2D.GraphicsPath BuildPath(System.Drawing.RectangleF rec)
		{
			float num = rec.X;
			float num2 = rec.Y;
			float width = rec.Width;
			float height = rec.Height;
			// The table touches all four sides of rec: vertex 22 has fx 0, vertex 10 has fx 1,
			// vertex 4 has fy 0 and vertex 16 has fy 1. The polygon's bounds therefore equal the
			// rectangle.
			System.Drawing.PointF[] array = new System.Drawing.PointF[24];
			array[0] = new System.Drawing.PointF(num + 0.015f * width, num2 + 0.105f * height);
			array[1] = new System.Drawing.PointF(num + 0.3369f * width, num2 + 0.2916f * height);
			array[2] = new System.Drawing.PointF(num + 0.3841f * width, num2 + 0.105f * height);
			array[3] = new System.Drawing.PointF(num + 0.5f * width, num2 + 0.2682f * height);
			array[4] = new System.Drawing.PointF(num + 0.6717f * width, num2 + 0f * height);
			array[5] = new System.Drawing.PointF(num + 0.6545f * width, num2 + 0.2478f * height);
			array[6] = new System.Drawing.PointF(num + 0.8519f * width, num2 + 0.207f * height);
			array[7] = new System.Drawing.PointF(num + 0.7725f * width, num2 + 0.3382f * height);
			array[8] = new System.Drawing.PointF(num + 0.9742f * width, num2 + 0.3761f * height);
			array[9] = new System.Drawing.PointF(num + 0.8155f * width, num2 + 0.484f * height);
			array[10] = new System.Drawing.PointF(num + 1f * width, num2 + 0.6152f * height);
			array[11] = new System.Drawing.PointF(num + 0.779f * width, num2 + 0.6006f * height);
			array[12] = new System.Drawing.PointF(num + 0.8412f * width, num2 + 0.8367f * height);
			array[13] = new System.Drawing.PointF(num + 0.6502f * width, num2 + 0.6706f * height);
			array[14] = new System.Drawing.PointF(num + 0.6137f * width, num2 + 0.9155f * height);
			array[15] = new System.Drawing.PointF(num + 0.4871f * width, num2 + 0.691f * height);
			array[16] = new System.Drawing.PointF(num + 0.3927f * width, num2 + 1f * height);
			array[17] = new System.Drawing.PointF(num + 0.3562f * width, num2 + 0.7201f * height);
			array[18] = new System.Drawing.PointF(num + 0.221f * width, num2 + 0.8192f * height);
			array[19] = new System.Drawing.PointF(num + 0.2618f * width, num2 + 0.6443f * height);
			array[20] = new System.Drawing.PointF(num + 0.0064f * width, num2 + 0.6764f * height);
			array[21] = new System.Drawing.PointF(num + 0.1695f * width, num2 + 0.5481f * height);
			array[22] = new System.Drawing.PointF(num + 0f * width, num2 + 0.3994f * height);
			array[23] = new System.Drawing.PointF(num + 0.2124f * width, num2 + 0.3557f * height);
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			// AddPolygon closes the figure from vertex 23 back to vertex 0, so the table does not
			// repeat its start point. The path is newly created on each call and nothing here
			// keeps a reference to it.
			graphicsPath.AddPolygon(array);
			return graphicsPath;
		}
	}
}
