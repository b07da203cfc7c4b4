/*
 * Implements kb.IPenCapRenderer by forwarding each draw call, with the pen and geometry, to a
 * method of the given Graphics2.RenderContext. Every method accepts startCap and endCap, but none
 * passes them on.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Security;
namespace Rendering13
{
	internal class PenCapRenderer : kb.IPenCapRenderer
	{
		/// <summary>
		/// All three coordinate pairs go through in the order x1, y1, x2, y2, x3, y3.
		/// </summary>
		public void DrawLine(Graphics2.RenderContext context, System.Drawing.Pen pen, System.Drawing.Drawing2D.CustomLineCap startCap, System.Drawing.Drawing2D.CustomLineCap endCap, float x1, float y1, float x2, float y2, float x3, float y3)
		{
			context.imethod_5(pen, x1, y1, x2, y2, x3, y3);
		}
		/// <summary>
		/// points, offset, count and tension pass through unchanged.
		/// </summary>
		public void DrawPolyline(Graphics2.RenderContext context, System.Drawing.Pen pen, System.Drawing.Drawing2D.CustomLineCap startCap, System.Drawing.Drawing2D.CustomLineCap endCap, System.Drawing.PointF[] points, int offset, int count, float tension)
		{
			context.imethod_8(pen, points, offset, count, tension);
		}
		public void DrawRectangle(Graphics2.RenderContext context, System.Drawing.Pen pen, System.Drawing.Drawing2D.CustomLineCap startCap, System.Drawing.Drawing2D.CustomLineCap endCap, float x, float y, float width, float height)
		{
			context.imethod_16(pen, x, y, width, height);
		}
		/// <summary>
		/// The path is passed as is, with no copy or transform here.
		/// </summary>
		public void DrawPath(Graphics2.RenderContext context, System.Drawing.Pen pen, System.Drawing.Drawing2D.CustomLineCap startCap, System.Drawing.Drawing2D.CustomLineCap endCap, System.Drawing.Drawing2D.GraphicsPath path)
		{
			context.imethod_18(pen, path);
		}
	}
}
