/*
 * Supplies a fixed 28-vertex closed outline scaled into any rectangle. BuildPath turns each stored
 * pair of fractions into a point relative to the rectangle's corner. It adds those points to a new
 * GraphicsPath as one polygon.
 */
namespace Shapes.Ribbon
{
	internal class RibbonShape : bjf.ShapeBase
	{
		internal RibbonShape(Graphics2.RenderContext context, float left, float top, Diagram.Shape shape) : base(context, left, top, shape)
		{
		}
		/// <summary>
		/// Each point is (x + fx*width, y + fy*height), so resizing the rectangle stretches the
		/// outline without keeping its proportions. For rec (0,0,100,50), vertex 0 becomes (5.57,
		/// 19.16).
		/// </summary>
		internal override System.Drawing.Drawing2D.GraphicsPath BuildPath(System.Drawing.RectangleF rec)
		{
			float num = rec.X;
			float num2 = rec.Y;
			float width = rec.Width;
			float height = rec.Height;
			// The table reaches every side: vertex 26 has fx 0, vertex 10 has fx 1, vertex 6 has
			// fy 0 and vertex 22 has fy 1. The path's bounds therefore match the rectangle.
			System.Drawing.PointF[] array = new System.Drawing.PointF[28];
			// Vertices are listed in order around the outline, so reordering entries changes which
			// edges are drawn. The array length must equal the number of entries filled, because
			// an unset slot stays at (0,0) and still becomes a vertex.
			array[0] = new System.Drawing.PointF(num + 0.0557f * width, num2 + 0.3832f * height);
			array[1] = new System.Drawing.PointF(num + 0.2516f * width, num2 + 0.3641f * height);
			array[2] = new System.Drawing.PointF(num + 0.2103f * width, num2 + 0.1712f * height);
			array[3] = new System.Drawing.PointF(num + 0.3979f * width, num2 + 0.2962f * height);
			array[4] = new System.Drawing.PointF(num + 0.4516f * width, num2 + 0.0898f * height);
			array[5] = new System.Drawing.PointF(num + 0.532f * width, num2 + 0.2038f * height);
			array[6] = new System.Drawing.PointF(num + 0.6866f * width, num2 + 0f * height);
			array[7] = new System.Drawing.PointF(num + 0.6742f * width, num2 + 0.269f * height);
			array[8] = new System.Drawing.PointF(num + 0.8351f * width, num2 + 0.1495f * height);
			array[9] = new System.Drawing.PointF(num + 0.7588f * width, num2 + 0.3044f * height);
			array[10] = new System.Drawing.PointF(num + 1f * width, num2 + 0.3098f * height);
			array[11] = new System.Drawing.PointF(num + 0.7876f * width, num2 + 0.4375f * height);
			array[12] = new System.Drawing.PointF(num + 0.8474f * width, num2 + 0.5245f * height);
			array[13] = new System.Drawing.PointF(num + 0.7588f * width, num2 + 0.5734f * height);
			array[14] = new System.Drawing.PointF(num + 0.8742f * width, num2 + 0.7228f * height);
			array[15] = new System.Drawing.PointF(num + 0.6784f * width, num2 + 0.6658f * height);
			array[16] = new System.Drawing.PointF(num + 0.6928f * width, num2 + 0.8043f * height);
			array[17] = new System.Drawing.PointF(num + 0.5649f * width, num2 + 0.7391f * height);
			array[18] = new System.Drawing.PointF(num + 0.5402f * width, num2 + 0.875f * height);
			array[19] = new System.Drawing.PointF(num + 0.4598f * width, num2 + 0.8043f * height);
			array[20] = new System.Drawing.PointF(num + 0.4062f * width, num2 + 0.913f * height);
			array[21] = new System.Drawing.PointF(num + 0.3505f * width, num2 + 0.8397f * height);
			array[22] = new System.Drawing.PointF(num + 0.2287f * width, num2 + 1f * height);
			array[23] = new System.Drawing.PointF(num + 0.2247f * width, num2 + 0.8451f * height);
			array[24] = new System.Drawing.PointF(num + 0.0619f * width, num2 + 0.8261f * height);
			array[25] = new System.Drawing.PointF(num + 0.1567f * width, num2 + 0.712f * height);
			array[26] = new System.Drawing.PointF(num + 0f * width, num2 + 0.5978f * height);
			array[27] = new System.Drawing.PointF(num + 0.1835f * width, num2 + 0.538f * height);
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			// AddPolygon closes the figure from vertex 27 back to vertex 0, so the start point is
			// not repeated in the table.
			graphicsPath.AddPolygon(array);
			return graphicsPath;
		}
	}
}
