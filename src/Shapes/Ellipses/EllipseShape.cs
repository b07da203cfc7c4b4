/*
 * Returns an ellipse path inscribed in the given rectangle at its own position, without the ihn
 * and iho offsets or any adjust value the other shapes use.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Shapes.Ellipses
{
	internal class EllipseShape:bjf.ShapeBase
	{
		internal EllipseShape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagram.Shape shape) : base(context, offsetX, offsetY, shape) {}

		internal override System.Drawing.Drawing2D.GraphicsPath CreateEllipsePath(System.Drawing.RectangleF r)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddEllipse(r.X,r.Y,r.Width,r.Height);
			return path;
		}
	}
}
