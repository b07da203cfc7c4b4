using System.Drawing;

namespace caq
{
	/// <summary>
	/// Draws the box of a legacy chart element (plot area, legend, data label): its fill and then
	/// its border.
	/// </summary>
	internal static class ChartDrawing
	{
		/// <summary>
		/// Draws the frame in the rectangle its last UpdateDrawBounds call set.
		/// </summary>
		internal static void DrawFrame(Graphics2.RenderContext context, bxy.BarFill frame)
		{
			Draw(context, frame, frame.DrawBounds);
		}

		/// <summary>
		/// Draws the frame in its layout rectangle, or, when that is empty, in the rectangle its
		/// last UpdateDrawBounds call set.
		/// </summary>
		internal static void DrawElement(Graphics2.RenderContext context, bxy.BarFill frame)
		{
			Rectangle bounds = frame.LayoutBounds;
			if (bounds.Width <= 0 || bounds.Height <= 0)
				bounds = frame.DrawBounds;
			Draw(context, frame, bounds);
		}

		private static void Draw(Graphics2.RenderContext context, bxy.BarFill frame, Rectangle bounds)
		{
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return;
			RectangleF rect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			Charting.Fills.FillHelper.FillRectangleArea(context, rect, frame.GetFill());
			Charting.Lines.LineHelper.DrawRectangleOutline(context, rect, frame.GetBorder());
		}
	}
}
