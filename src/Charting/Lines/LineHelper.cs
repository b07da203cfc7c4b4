/*
 * Draws lines and rectangle outlines with pens built from a line style, and tests whether a point
 * lies outside a rectangle. Each drawing call checks IsVisible() first, then creates and disposes
 * its own pen through CreateLinePen. CreateLinePen maps dash styles to GDI+ dash patterns or hatch
 * brushes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Charting.Lines
{
	internal struct LineHelper
	{
		public static void DrawLine (Graphics2.RenderContext context,
			float x1, float y1, float x2,
			float y2, cma.LineStyle line)
		{
			// Nothing is drawn unless IsVisible() is true. Each call creates and disposes its own pen.
			if (line.IsVisible ())
			{
				using (System.Drawing.Pen pen = CreateLinePen (line))
				{
					context.imethod_16 (pen, x1, y1, x2, y2);
				}
			}
		}

		public static void DrawLinePoints (Graphics2.RenderContext context,
			System.Drawing.PointF start, System.Drawing.PointF end
			, cma.LineStyle line)
		{
			DrawLine (context, start.X, start.Y, end.X, end.Y, line);
		}

		public static void DrawRectangleOutline (Graphics2.RenderContext context,
			System.Drawing.RectangleF bounds
			, cma.LineStyle line)
		{
			// DrawStrokedLine draws the whole rectangle outline from the position and size.
			DrawStrokedLine (context, bounds.X, bounds.Y, bounds.Width, bounds.Height, line);
		}

		public static bool IsPointOutsideRectangle (System.Drawing.PointF point, System.Drawing.RectangleF bounds)
		{
			// All four edges count as inside, so a point exactly on Right or Bottom returns false.
			if (!(point.X < bounds.X || point.X > bounds.Right) && !(point.Y < bounds.Y) && point.Y <= bounds.Bottom)
				return false;

			return true;
		}

		public static void DrawStrokedLine (Graphics2.RenderContext context,
			float x, float y, float width,
			float height, cma.LineStyle line)
		{
			if (line.IsVisible ())
			{
				using (System.Drawing.Pen pen = CreateLinePen (line))
				{
					context.DrawRectangle (pen, x, y, width, height);
				}
			}
		}

		/// <summary>
		/// Dash patterns are set only for widths 1, 2 and 3. GDI+ scales pattern entries by pen
		/// width, so width 2 with {7, 4} gives 14 pixels on and 8 off.
		/// </summary>
		public static Pen CreateLinePen (cma.LineStyle line)
		{
			float width = (float) line.Settings.Width;
			System.Drawing.Pen pen = new System.Drawing.Pen (line.Color, width);

			if (line.Settings.DashStyle == bdp.DashStyleKind.Solid)
			{
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			}
			else
			if (line.Settings.DashStyle == bdp.DashStyleKind.Dash)
			{
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;

				if (width == 1) // narrow
					pen.DashPattern = new float[] {19, 5};
				else
					if (width == 2) // medium
					pen.DashPattern = new float[] {7, 4};
				else
					if (width == 3) // wide
					pen.DashPattern = new float[] {7, 4};
			}
			else
			if (line.Settings.DashStyle == bdp.DashStyleKind.Dot)
			{
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;

				if (width == 1) // narrow
					pen.DashPattern = new float[] {3, 3};
				else
						if (width == 2)  // medium
					pen.DashPattern = new float[] {2, 4};
				else
							if (width == 3)  // wide
					pen.DashPattern = new float[] {2, 4};
			}
			else
			if (line.Settings.DashStyle == bdp.DashStyleKind.DashDot)
			{
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;

				if (width == 1)  // narrow
					pen.DashPattern = new float[] {9, 6, 3, 6};
				else
					if (width == 2)  // medium
					pen.DashPattern = new float[] {7, 4, 2, 4};
				else
					if (width == 3)  // wide
					pen.DashPattern = new float[] {7, 4, 2, 4};
			}
			else
			if (line.Settings.DashStyle == bdp.DashStyleKind.DashDotDot)
			{
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;

				if (width == 1) // narrow
					pen.DashPattern = new float[] {9, 3, 3, 3, 3, 3};
				else
						if (width == 2) // medium
					pen.DashPattern = new float[] {7, 4, 2, 4, 2, 4};
				else
							if (width == 3) // wide
					pen.DashPattern = new float[] {7, 4, 2, 4, 2, 4};
			}
			else
			if (line.Settings.DashStyle == bdp.DashStyleKind.DarkGray)
			{
				// The three gray styles replace the pen with a black-on-white hatch brush pen of
				// the same width, so line.Color is not used. Percent70, Percent50 and Percent25
				// set the density.
				System.Drawing.Color foreColor = System.Drawing.Color.Black;
				System.Drawing.Color backColor = System.Drawing.Color.White;

				System.Drawing.Brush hatchBrush = new System.Drawing.Drawing2D.HatchBrush
					(
						System.Drawing.Drawing2D.HatchStyle.Percent70, foreColor, backColor
					);

				pen = new System.Drawing.Pen (hatchBrush, width);
			}
			else
			if (line.Settings.DashStyle == bdp.DashStyleKind.MediumGray)
			{
				System.Drawing.Color foreColor = System.Drawing.Color.Black;
				System.Drawing.Color backColor = System.Drawing.Color.White;

				System.Drawing.Brush hatchBrush = new System.Drawing.Drawing2D.HatchBrush
					(
						System.Drawing.Drawing2D.HatchStyle.Percent50, foreColor, backColor
					);

				pen = new System.Drawing.Pen (hatchBrush, width);
			}
			else
			if (line.Settings.DashStyle == bdp.DashStyleKind.LightGray)
			{
				System.Drawing.Color foreColor = System.Drawing.Color.Black;
				System.Drawing.Color backColor = System.Drawing.Color.White;

				System.Drawing.Brush hatchBrush = new System.Drawing.Drawing2D.HatchBrush
					(
						System.Drawing.Drawing2D.HatchStyle.Percent25, foreColor, backColor
					);

				pen = new System.Drawing.Pen (hatchBrush, width);
			}
			else
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

			return pen;
		}

		public static void DrawRectangleOutlineInt (Graphics2.RenderContext context,
			System.Drawing.Rectangle bounds,
			cma.LineStyle line)
		{
			System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF ((float) bounds.X, (float) bounds.Y,
				(float) bounds.Width, (float) bounds.Height);
			DrawRectangleOutline (context, rectangle, line);
		}

		public static bool IsPointOutsideRect (System.Drawing.PointF point, System.Drawing.Rectangle bounds)
		{
			// Converts to RectangleF so the inclusive edge test applies unchanged.
			System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF ((float) bounds.X, (float) bounds.Y,
				(float) bounds.Width, (float) bounds.Height);
			return IsPointOutsideRectangle (point, rectangle);
		}
	}
}
