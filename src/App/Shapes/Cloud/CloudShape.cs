/*
 * Outlines a cloud as eleven elliptical arcs, each placed and sized at fixed fractions of the
 * bounds, added one after another to a single figure.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using ShapeRendering5;

namespace App.Shapes.Cloud
{
	internal class CloudShape : ShapeRenderer
	{
		internal CloudShape(RenderContext context, float x, float y, DiagramShape shape) : base(context, x, y, shape)
		{
		}

		internal override GraphicsPath CreatePath(RectangleF bounds)
		{
			// Position comes straight from bounds.X and bounds.Y rather than from the base insets,
			// so the outline follows whatever rectangle the caller passes.
			float x = bounds.X;
			float y = bounds.Y;
			float width = bounds.Width;
			float height = bounds.Height;
			GraphicsPath graphicsPath = new GraphicsPath();
			// Every ellipse scales with width and height separately, so at 200 by 100 this one is
			// 63.6 by 44.5 at offset 17.6, 9.7. GraphicsPath links each arc to the previous arc's
			// end with a straight segment, and the figure is returned without CloseFigure.
			graphicsPath.AddArc(x + 0.088f * width, y + 0.097f * height, 0.318f * width, 0.445f * height, 165f, 150f);
			graphicsPath.AddArc(x + 0.307f * width, y + 0.034f * height, 0.25f * width, 0.371f * height, 210f, 103f);
			graphicsPath.AddArc(x + 0.503f * width, y + 0.008f * height, 0.212f * width, 0.329f * height, 180f, 133f);
			graphicsPath.AddArc(x + 0.663f * width, y + 0.005f * height, 0.231f * width, 0.19f * height, 195f, 192f);
			graphicsPath.AddArc(x + 0.736f * width, y + 0.132f * height, 0.243f * width, 0.329f * height, 283f, 127f);
			graphicsPath.AddArc(x + 0.7f * width, y + 0.281f * height, 0.3f * width, 0.426f * height, 322f, 122f);
			graphicsPath.AddArc(x + 0.597f * width, y + 0.511f * height, 0.271f * width, 0.374f * height, 300f, 182f);
			graphicsPath.AddArc(x + 0.356f * width, y + 0.61f * height, 0.313f * width, 0.392f * height, 0f, 165f);
			graphicsPath.AddArc(x + 0.127f * width, y + 0.555f * height, 0.32f * width, 0.392f * height, 54f, 101f);
			graphicsPath.AddArc(x + 0.021f * width, y + 0.539f * height, 0.266f * width, 0.297f * height, 87f, 135f);
			graphicsPath.AddArc(x + 0.005f * width, y + 0.342f * height, 0.21f * width, 0.268f * height, 80f, 179f);
			return graphicsPath;
		}
	}
}
