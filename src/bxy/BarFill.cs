using System;
using System.Drawing;

namespace bxy
{
	/// <summary>
	/// Frame of a legacy chart element with a box: a title, a data label, a display-unit label or
	/// the plot area. It holds the element that owns it, the fill, border and font of the box, the
	/// laid-out rectangle (yqb) and the rectangle it is drawn in (DrawBounds).
	/// </summary>
	internal class BarFill : bau.IChartElement, IDisposable
	{
		private object owner;

		private l.ChartArea area;

		private bqn.FillStyle fill;

		private cma.LineStyle border;

		private Font font;

		private Color fontColor = Color.Black;

		/// <summary>
		/// Rectangle given by layout. Callers move it field by field.
		/// </summary>
		internal Rectangle yqb;

		private Rectangle drawBounds;

		private Rectangle bounds;

		private Rectangle requestedBounds;

		private Rectangle layoutBounds;

		private int maxWidth;

		private int maxHeight;

		private int x;

		private int y;

		private int width;

		private int height;

		private bool autoLayout = true;

		private bool autoRadius = true;

		private bool autoPosition = true;

		private bool outerLayout = true;

		private bool overlay;

		private bool shadow;

		private bool disposed;

		internal BarFill(l.ChartArea area, object owner)
		{
			this.area = area;
			this.owner = owner;
			fill = new bqn.FillStyle(area);
			fill.Formatting = cit.TextFormatting2.None;
			border = new cma.LineStyle(area);
			border.Formatting = cit.TextFormatting2.None;
			if (area != null)
			{
				font = area.Font;
				fontColor = area.FontColor;
			}
		}

		/// <summary>
		/// The element this frame belongs to: a series, a data point, an axis or the chart area.
		/// </summary>
		internal object GetOwnerElement()
		{
			return owner;
		}

		internal l.ChartArea GetOwner()
		{
			return area;
		}

		internal bqn.FillStyle GetFill()
		{
			return fill;
		}

		internal bqn.FillStyle GetFillStyle()
		{
			return fill;
		}

		internal bqn.FillStyle GetSettings()
		{
			return fill;
		}

		internal cma.LineStyle GetBorder()
		{
			return border;
		}

		internal cma.LineStyle GetBorderStyle()
		{
			return border;
		}

		public alc.IArea Area
		{
			get
			{
				return fill;
			}
		}

		public btu.ILineFormat Border
		{
			get
			{
				return border;
			}
		}

		public Font Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;
			}
		}

		public Color FontColor
		{
			get
			{
				return fontColor;
			}
			set
			{
				fontColor = value;
			}
		}

		/// <summary>
		/// Height of one line of the font in pixels at 96 dpi, 0 without a font.
		/// </summary>
		internal float GetFontHeight()
		{
			if (font == null)
				return 0f;
			return font.GetHeight(96f);
		}

		/// <summary>
		/// Rectangle the frame is drawn in, set by UpdateDrawBounds.
		/// </summary>
		internal Rectangle DrawBounds
		{
			get
			{
				return drawBounds;
			}
		}

		/// <summary>
		/// Width available to the element.
		/// </summary>
		internal void SetMaxWidth(int value)
		{
			maxWidth = value;
		}

		/// <summary>
		/// Height available to the element.
		/// </summary>
		internal void SetMaxHeight(int value)
		{
			maxHeight = value;
		}

		/// <summary>
		/// Takes the laid-out rectangle as the drawing rectangle, cut to the available width and
		/// height when those are set.
		/// </summary>
		internal void UpdateDrawBounds()
		{
			Rectangle rect = yqb;
			if (maxWidth > 0 && rect.Width > maxWidth)
				rect.Width = maxWidth;
			if (maxHeight > 0 && rect.Height > maxHeight)
				rect.Height = maxHeight;
			drawBounds = rect;
		}

		internal Rectangle Bounds
		{
			get
			{
				return bounds;
			}
			set
			{
				bounds = value;
			}
		}

		internal Rectangle RequestedBounds
		{
			get
			{
				return requestedBounds;
			}
			set
			{
				requestedBounds = value;
			}
		}

		internal Rectangle LayoutBounds
		{
			get
			{
				return layoutBounds;
			}
			set
			{
				layoutBounds = value;
			}
		}

		/// <summary>
		/// Takes the requested rectangle as the frame's bounds, kept inside the chart area.
		/// </summary>
		internal void UpdateBounds()
		{
			Rectangle rect = requestedBounds;
			if (area != null)
			{
				if (rect.Right > area.Width)
					rect.X = area.Width - rect.Width;
				if (rect.Bottom > area.Height)
					rect.Y = area.Height - rect.Height;
				if (rect.X < 0)
					rect.X = 0;
				if (rect.Y < 0)
					rect.Y = 0;
			}
			bounds = rect;
			yqb = rect;
		}

		/// <summary>
		/// Left edge set by hand, in 1/4000 of the chart width (for a pie label, the angle it is
		/// turned by, in degrees). Setting it ends the automatic layout.
		/// </summary>
		internal int X
		{
			get
			{
				return x;
			}
			set
			{
				x = value;
				autoLayout = false;
			}
		}

		/// <summary>
		/// Top edge set by hand, in 1/4000 of the chart height (for a pie label, the distance it is
		/// moved out, in 1/500 of the radius).
		/// </summary>
		internal int Y
		{
			get
			{
				return y;
			}
			set
			{
				y = value;
				autoRadius = false;
			}
		}

		/// <summary>
		/// Width set by hand, in 1/4000 of the chart width.
		/// </summary>
		internal int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		/// <summary>
		/// Height set by hand, in 1/4000 of the chart height.
		/// </summary>
		internal int Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}

		float bau.IChartElement.X
		{
			get
			{
				return x;
			}
			set
			{
				X = (int)value;
			}
		}

		float bau.IChartElement.Y
		{
			get
			{
				return y;
			}
			set
			{
				Y = (int)value;
			}
		}

		float bau.IChartElement.Width
		{
			get
			{
				return width;
			}
			set
			{
				width = (int)value;
			}
		}

		float bau.IChartElement.Height
		{
			get
			{
				return height;
			}
			set
			{
				height = (int)value;
			}
		}

		private int ChartWidth()
		{
			return area == null ? 0 : area.Width;
		}

		private int ChartHeight()
		{
			return area == null ? 0 : area.Height;
		}

		/// <summary>
		/// Left edge set by hand, in pixels.
		/// </summary>
		internal int GetX()
		{
			return (int)((long)x * ChartWidth() / 4000);
		}

		/// <summary>
		/// Top edge set by hand, in pixels.
		/// </summary>
		internal int GetY()
		{
			return (int)((long)y * ChartHeight() / 4000);
		}

		/// <summary>
		/// Width set by hand, in pixels.
		/// </summary>
		internal int GetWidth()
		{
			return (int)((long)width * ChartWidth() / 4000);
		}

		/// <summary>
		/// Height set by hand, in pixels.
		/// </summary>
		internal int GetHeight()
		{
			return (int)((long)height * ChartHeight() / 4000);
		}

		internal bool IsAutoLayout()
		{
			return autoLayout;
		}

		/// <summary>
		/// True while the element is sized and placed by the layout; otherwise vmethod_1 and GetSize
		/// give the rectangle and size set for it.
		/// </summary>
		internal bool imethod_3()
		{
			return autoLayout;
		}

		internal bool IsDefaultLayout()
		{
			return autoLayout && autoPosition;
		}

		/// <summary>
		/// The rectangle set for the element by hand, in pixels.
		/// </summary>
		internal Rectangle GetManualBounds()
		{
			return new Rectangle(GetX(), GetY(), GetWidth(), GetHeight());
		}

		/// <summary>
		/// The size set for the element.
		/// </summary>
		internal Size GetSize()
		{
			return new Size(GetWidth(), GetHeight());
		}

		/// <summary>
		/// True when the element lies over the plot instead of taking room from it.
		/// </summary>
		internal bool yrd()
		{
			return overlay;
		}

		internal bool IsAutoRadius()
		{
			return autoRadius;
		}

		public void SetAutoLayout(bool value)
		{
			autoLayout = value;
			autoRadius = value;
		}

		/// <summary>
		/// True while the element is placed automatically.
		/// </summary>
		internal bool imethod_0()
		{
			return autoPosition;
		}

		public void SetAutoPosition(bool value)
		{
			autoPosition = value;
		}

		/// <summary>
		/// True when the element is laid out outside the plot area.
		/// </summary>
		internal bool IsOuterLayout()
		{
			return outerLayout;
		}

		public void SetOuterLayout(bool value)
		{
			outerLayout = value;
		}

		public bool IsOverlay()
		{
			return overlay;
		}

		public void SetOverlay(bool value)
		{
			overlay = value;
		}

		public void SetShadow(bool value)
		{
			shadow = value;
		}

		public void Dispose()
		{
			if (!disposed)
			{
				fill.Dispose();
				disposed = true;
			}
		}
	}
}
