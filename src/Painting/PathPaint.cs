/*
 * Holds a graphics path together with its brush, pen and a visibility flag, all set by the
 * constructor.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Painting
{
	internal sealed class PathPaint
	{
		internal GraphicsPath path;
		internal Brush brush;
		internal Pen pen;
		internal bool visible;
		/// <summary>
		/// Stores each argument as passed, with no null checks.
		/// </summary>
		internal PathPaint(GraphicsPath path, Brush brush, Pen pen, bool visible)
		{
			this.path = path;
			this.brush = brush;
			this.pen = pen;
			this.visible = visible;
		}
	}
}
