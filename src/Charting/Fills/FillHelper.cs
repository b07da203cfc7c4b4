/*
 * Builds GDI+ brushes from a fill style and fills rectangles with them. A fill format brush is
 * built over a rectangle path; otherwise the brush is solid, in the foreground or background
 * colour.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Drawing;

namespace Charting.Fills
{
	internal struct FillHelper
	{
		public static void FillRectangleArea (Graphics2.RenderContext context, System.Drawing.RectangleF bounds, bqn.FillStyle fill)
		{
			// A Formatting of zero draws nothing, and the brush is disposed after the fill.
			if ((int) fill.Formatting != 0)
			{
				using (System.Drawing.Brush brush = CreateBrush (fill, bounds))
				{
					context.iba (brush, bounds);
				}
			}
		}

		public static Brush CreateBrush (bqn.FillStyle fill, System.Drawing.RectangleF bounds)
		{
			return CreateBrushForArea (fill, bounds, false);
		}

		public static Brush CreateBrushForArea (bqn.FillStyle fill, System.Drawing.RectangleF bounds, bool useBackground)
		{
			System.Drawing.Brush brush = null;
			if (fill.NeedsFormatBrush ())
			{
				System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath ();
				path.AddRectangle (bounds);
				brush = fill.GetFillFormat ().CreateBrush (path, useBackground, 1f);
			}
			else
				if (useBackground)
				brush = new SolidBrush (fill.BackgroundColor);
			else
				brush = new SolidBrush (fill.ForegroundColor);

			return brush;
		}

		public static Brush CreateFadedBrush (bqn.FillStyle fill, System.Drawing.RectangleF bounds, float factor)
		{
			System.Drawing.Brush brush = null;

			if (fill.NeedsFormatBrush ())
			{
				System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath ();
				path.AddRectangle (bounds);
				brush = fill.GetFillFormat ().CreateBrush (path, false, factor);
			}
			else
			{
				// Scales each channel by factor: (200, 100, 50) at 0.5 gives (100, 50, 25). A
				// channel pushed past 255 makes FromArgb throw.
				System.Drawing.Color color = System.Drawing.Color.FromArgb
					(
						(int) (ColorHelper.Red (fill.ForegroundColor) * factor),
						(int) (ColorHelper.Green (fill.ForegroundColor) * factor),
						(int) (ColorHelper.Blue (fill.ForegroundColor) * factor)
					);

				// An empty foreground stays empty instead of becoming the opaque colour built
				// above.
				if (ColorHelper.IsEmpty (fill.ForegroundColor))
					color = System.Drawing.Color.Empty;

				brush = new SolidBrush (color);
			}
			return brush;
		}
	}
}
