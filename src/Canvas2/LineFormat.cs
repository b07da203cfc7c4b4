using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Canvas2
{
	/// <summary>
	/// Line format of an element of the modern chart canvas (axis line, gridlines, borders,
	/// series, drop and high-low lines): how the line is formatted, its colour, stroke settings
	/// and gradient, and the drawing of lines, rectangles and paths with it into the chart's
	/// render context. A line formatted as None draws nothing.
	/// </summary>
	internal class LineFormat : btu.ILineFormat
	{
		private ChartModel2.ChartArea area;

		private cit.TextFormatting2 formatting;

		private Color color = Color.Black;

		private bool autoColor = true;

		private cma.LineSettings settings = new cma.LineSettings();

		private bqn.GradientFill gradient = new bqn.GradientFill();

		private Shapes.ShapeFormat shapeFormat;

		internal LineFormat(ChartModel2.ChartArea area, bjn.LineKind kind)
		{
			this.area = area;
			formatting = kind == bjn.LineKind.None ? cit.TextFormatting2.None : cit.TextFormatting2.Automatic;
		}

		internal ChartModel2.ChartArea GetChartArea()
		{
			return area;
		}

		public cit.TextFormatting2 Formatting
		{
			get { return formatting; }
			set { formatting = value; }
		}

		/// <summary>
		/// Setting a colour makes it the line's own; SetAutomaticColor gives the automatic one.
		/// </summary>
		public Color Color
		{
			get { return color; }
			set
			{
				color = value;
				autoColor = false;
			}
		}

		public void SetAutoColor(bool value)
		{
			autoColor = value;
		}

		/// <summary>
		/// Gives the line its automatic colour; a colour set by hand is kept.
		/// </summary>
		internal void SetAutomaticColor(Color value)
		{
			if (autoColor)
				color = value;
		}

		cma.LineSettings btu.ILineFormat.LineStyle
		{
			get { return settings; }
		}

		internal cma.LineSettings GetSettings()
		{
			return settings;
		}

		public cdn.IGradientFill GradientFill
		{
			get { return gradient; }
		}

		/// <summary>
		/// The stroke format of the line, through which its width is set.
		/// </summary>
		internal Shapes.ShapeFormat GetShapeFormat()
		{
			if (shapeFormat == null)
				shapeFormat = new Shapes.ShapeFormat(settings);
			return shapeFormat;
		}

		/// <summary>
		/// A line is drawn unless it is formatted as None.
		/// </summary>
		internal bool IsVisible()
		{
			return formatting != cit.TextFormatting2.None;
		}

		/// <summary>
		/// True while the line keeps its automatic formatting.
		/// </summary>
		internal bool IsAutomatic()
		{
			return formatting == cit.TextFormatting2.Automatic;
		}

		/// <summary>
		/// Width of the line in pixels.
		/// </summary>
		internal float GetWidthF()
		{
			return (float)settings.Width;
		}

		internal int GetWidth()
		{
			return (int)Math.Round(settings.Width);
		}

		/// <summary>
		/// Two lines match when both are hidden, or when formatting, colour, width and dash style
		/// are the same.
		/// </summary>
		internal bool IsEquivalentTo(LineFormat other)
		{
			if (other == null)
				return false;
			if (!IsVisible() && !other.IsVisible())
				return true;
			return formatting == other.formatting && color.ToArgb() == other.color.ToArgb() &&
				settings.Width == other.settings.Width && settings.DashStyle == other.settings.DashStyle;
		}

		/// <summary>
		/// The pen of the line. For a gradient line the pen is painted with the gradient over the
		/// bounds of the path. The caller disposes it.
		/// </summary>
		internal Pen CreatePen(GraphicsPath path)
		{
			float width = (float)settings.Width;
			if (width <= 0f)
				width = 1f;
			Pen pen;
			if (formatting == cit.TextFormatting2.Gradient && path != null && path.PointCount > 0)
			{
				Brush brush = gradient.CreateBrush(path, color, color, 1f);
				pen = new Pen(brush, width);
				brush.Dispose();
			}
			else
				pen = new Pen(GetDrawColor(), width);
			switch (settings.DashStyle)
			{
				case bdp.DashStyleKind.Dash:
				case bdp.DashStyleKind.LongDash:
					pen.DashStyle = DashStyle.Dash;
					break;
				case bdp.DashStyleKind.Dot:
				case bdp.DashStyleKind.RoundDot:
					pen.DashStyle = DashStyle.Dot;
					break;
				case bdp.DashStyleKind.DashDot:
				case bdp.DashStyleKind.LongDashDot:
					pen.DashStyle = DashStyle.DashDot;
					break;
				case bdp.DashStyleKind.DashDotDot:
				case bdp.DashStyleKind.LongDashDotDot:
					pen.DashStyle = DashStyle.DashDotDot;
					break;
				default:
					pen.DashStyle = DashStyle.Solid;
					break;
			}
			return pen;
		}

		/// <summary>
		/// The colour the line is drawn in: the gray dash styles lighten it.
		/// </summary>
		private Color GetDrawColor()
		{
			switch (settings.DashStyle)
			{
				case bdp.DashStyleKind.DarkGray:
					return Blend(color, 0.75f);
				case bdp.DashStyleKind.MediumGray:
					return Blend(color, 0.5f);
				case bdp.DashStyleKind.LightGray:
					return Blend(color, 0.25f);
			}
			return color;
		}

		private static Color Blend(Color value, float share)
		{
			int r = (int)(value.R * share + 255 * (1 - share));
			int g = (int)(value.G * share + 255 * (1 - share));
			int b = (int)(value.B * share + 255 * (1 - share));
			return Color.FromArgb(value.A, r, g, b);
		}

		private Graphics2.RenderContext GetContext()
		{
			return area == null ? null : area.imethod_0();
		}

		internal void aasv(PointF start, PointF end)
		{
			DrawLine(start.X, start.Y, end.X, end.Y);
		}

		internal void DrawLine(PointF start, PointF end)
		{
			DrawLine(start.X, start.Y, end.X, end.Y);
		}

		internal void DrawLine(float x1, float y1, float x2, float y2)
		{
			Graphics2.RenderContext context = GetContext();
			if (!IsVisible() || context == null)
				return;
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddLine(x1, y1, x2, y2);
				using (Pen pen = CreatePen(path))
					context.DrawLine(pen, x1, y1, x2, y2);
			}
		}

		internal void DrawPath(GraphicsPath path)
		{
			Graphics2.RenderContext context = GetContext();
			if (!IsVisible() || context == null || path == null)
				return;
			using (Pen pen = CreatePen(path))
				context.DrawPath(pen, path);
		}

		internal void Draw(Rectangle rect)
		{
			DrawRectangle(rect);
		}

		internal void DrawRectangle(RectangleF rect)
		{
			Graphics2.RenderContext context = GetContext();
			if (!IsVisible() || context == null || rect.Width <= 0f || rect.Height <= 0f)
				return;
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddRectangle(rect);
				using (Pen pen = CreatePen(path))
					context.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
			}
		}
	}
}
