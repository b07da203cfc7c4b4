using System;
using System.Drawing;

namespace nf
{
	/// <summary>
	/// Frame of an element of the modern chart canvas that has a box: the chart and plot area, a
	/// title, a data label, the up and down bars of a series. It holds the element it belongs to,
	/// the fill, border and font of the box, the rectangle the layout gives it (layoutBounds) and the one
	/// it is drawn in (drawBounds). A position or size set by hand is kept in 1/4000 of the chart's
	/// width and height; while the element is laid out automatically the layout decides.
	/// </summary>
	internal class BarFillStyle : bau.IChartElement, cai.IWall, iy.IFloor, IDisposable
	{
		private ChartModel2.ChartArea area;

		private object owner;

		private Shading2.AreaFill fill;

		private Canvas2.LineFormat border;

		private Font font;

		private Color fontColor = Color.Black;

		private int x;

		private int y;

		private int width;

		private int height;

		private bool autoLayout = true;

		private bool autoPosition = true;

		private bool outerLayout = true;

		private bool overlay;

		private bool shadow;

		private bool outward;

		/// <summary>
		/// Rectangle asked for the element. Callers move it field by field.
		/// </summary>
		internal Rectangle bounds;

		private Rectangle actualBounds;

		private Rectangle displayArea;

		private bool disposed;

		/// <summary>
		/// Rectangle given by the layout. Callers move it field by field.
		/// </summary>
		internal Rectangle layoutBounds;

		/// <summary>
		/// Rectangle the frame is drawn in.
		/// </summary>
		internal Rectangle drawBounds;

		internal BarFillStyle(ChartModel2.ChartArea area, object owner)
		{
			this.area = area;
			this.owner = owner;
			fill = new Shading2.AreaFill(area, this, crb.FillKind.None);
			border = new Canvas2.LineFormat(area, bjn.LineKind.None);
			if (area != null)
			{
				font = area.Font;
				fontColor = area.FontColor;
			}
		}

		/// <summary>
		/// The element this frame belongs to: a series, a data point, an axis or the chart area.
		/// </summary>
		internal object GetElement()
		{
			return owner;
		}

		internal ChartModel2.ChartArea GetChartArea()
		{
			return area;
		}

		internal Shading2.AreaFill GetFill()
		{
			return fill;
		}

		public alc.IArea Area
		{
			get { return fill; }
		}

		internal Canvas2.LineFormat GetBorder()
		{
			return border;
		}

		public btu.ILineFormat Border
		{
			get { return border; }
		}

		public Font Font
		{
			get { return font; }
			set { font = value; }
		}

		internal Font GetFont()
		{
			return font;
		}

		public Color FontColor
		{
			get { return fontColor; }
			set { fontColor = value; }
		}

		/// <summary>
		/// Height of one line of the font in pixels at 96 dpi, 0 without a font.
		/// </summary>
		internal float GetLineHeight()
		{
			if (font == null)
				return 0f;
			return font.SizeInPoints * 96f / 72f;
		}

		/// <summary>
		/// Text on the chart is antialiased: the owning chart area carries the setting.
		/// </summary>
		internal ChartModel2.ChartArea GetTextSettings()
		{
			return area;
		}

		/// <summary>
		/// Left edge set by hand, in 1/4000 of the chart width. Setting it ends the automatic
		/// layout.
		/// </summary>
		internal int X
		{
			get { return x; }
			set
			{
				x = value;
				autoLayout = false;
				autoPosition = false;
			}
		}

		internal int Y
		{
			get { return y; }
			set
			{
				y = value;
				autoLayout = false;
				autoPosition = false;
			}
		}

		internal int Width
		{
			get { return width; }
			set
			{
				width = value;
				autoLayout = false;
			}
		}

		internal int Height
		{
			get { return height; }
			set
			{
				height = value;
				autoLayout = false;
			}
		}

		float bau.IChartElement.X
		{
			get { return x; }
			set { X = (int)value; }
		}

		float bau.IChartElement.Y
		{
			get { return y; }
			set { Y = (int)value; }
		}

		float bau.IChartElement.Width
		{
			get { return width; }
			set { Width = (int)value; }
		}

		float bau.IChartElement.Height
		{
			get { return height; }
			set { Height = (int)value; }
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
		internal int GetPixelX()
		{
			return (int)((long)x * ChartWidth() / 4000);
		}

		internal int GetPixelY()
		{
			return (int)((long)y * ChartHeight() / 4000);
		}

		internal int GetPixelWidth()
		{
			return (int)((long)width * ChartWidth() / 4000);
		}

		internal int GetPixelHeight()
		{
			return (int)((long)height * ChartHeight() / 4000);
		}

		/// <summary>
		/// The rectangle set for the element by hand, in pixels.
		/// </summary>
		internal Rectangle GetManualBounds()
		{
			return new Rectangle(GetPixelX(), GetPixelY(), GetPixelWidth(), GetPixelHeight());
		}

		/// <summary>
		/// True while the element is sized and placed by the layout.
		/// </summary>
		internal bool imethod_3()
		{
			return autoLayout;
		}

		internal bool IsAutomatic()
		{
			return autoLayout;
		}

		public void SetAutoLayout(bool value)
		{
			autoLayout = value;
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
		/// True while the element keeps the size the layout gives it.
		/// </summary>
		internal bool IsAutoSized()
		{
			return autoLayout || width == 0 || height == 0;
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

		internal bool HasShadow()
		{
			return shadow;
		}

		public void SetShadow(bool value)
		{
			shadow = value;
		}

		/// <summary>
		/// For a data label: placed outside the end of its bar rather than inside.
		/// </summary>
		internal void SetOutward(bool value)
		{
			outward = value;
		}

		/// <summary>
		/// True when the element has no room on the chart, so nothing of it is drawn.
		/// </summary>
		internal bool IsHidden()
		{
			return layoutBounds.Width <= 0 || layoutBounds.Height <= 0;
		}

		/// <summary>
		/// Takes the laid-out rectangle as the drawing rectangle.
		/// </summary>
		internal void ApplyLayoutBounds()
		{
			drawBounds = layoutBounds;
		}

		/// <summary>
		/// Takes the laid-out rectangle as the drawing rectangle, kept inside the chart.
		/// </summary>
		internal void ApplyLayoutBoundsInChart()
		{
			Rectangle rect = layoutBounds;
			if (area != null)
				rect.Intersect(new Rectangle(0, 0, Math.Max(area.Width, 0), Math.Max(area.Height, 0)));
			drawBounds = rect;
		}

		/// <summary>
		/// Rectangle asked for the element, before it is kept inside the chart.
		/// </summary>
		internal Rectangle Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		/// <summary>
		/// Rectangle the element finally takes.
		/// </summary>
		internal Rectangle ActualBounds
		{
			get { return actualBounds; }
			set { actualBounds = value; }
		}

		/// <summary>
		/// Area the element may be placed in.
		/// </summary>
		internal Rectangle DisplayArea
		{
			get { return displayArea; }
			set { displayArea = value; }
		}

		/// <summary>
		/// Where the element is drawn.
		/// </summary>
		internal Rectangle Position
		{
			get { return drawBounds; }
		}

		/// <summary>
		/// Takes the asked rectangle as the element's bounds, kept inside the chart, and lays it
		/// out there.
		/// </summary>
		internal void UpdateBounds()
		{
			Rectangle rect = bounds;
			if (area != null)
			{
				if (rect.Right > area.Width)
					rect.X = Math.Max(0, area.Width - rect.Width);
				if (rect.Bottom > area.Height)
					rect.Y = Math.Max(0, area.Height - rect.Height);
				if (rect.X < 0)
					rect.X = 0;
				if (rect.Y < 0)
					rect.Y = 0;
			}
			actualBounds = rect;
			layoutBounds = rect;
			ApplyLayoutBounds();
		}

		/// <summary>
		/// Forgets the bounds of an earlier layout.
		/// </summary>
		internal void ResetBounds()
		{
			bounds = Rectangle.Empty;
			actualBounds = Rectangle.Empty;
			layoutBounds = Rectangle.Empty;
			drawBounds = Rectangle.Empty;
		}

		/// <summary>
		/// Places the element in its display area: its own rectangle when set by hand, else the
		/// layout's rectangle moved into the area.
		/// </summary>
		internal void UpdateLayout()
		{
			Rectangle rect = imethod_3() ? layoutBounds : GetManualBounds();
			if (!displayArea.IsEmpty)
			{
				if (rect.Right > displayArea.Right)
					rect.X = displayArea.Right - rect.Width;
				if (rect.Bottom > displayArea.Bottom)
					rect.Y = displayArea.Bottom - rect.Height;
				if (rect.X < displayArea.X)
					rect.X = displayArea.X;
				if (rect.Y < displayArea.Y)
					rect.Y = displayArea.Y;
			}
			layoutBounds = rect;
			ApplyLayoutBounds();
		}

		public void Dispose()
		{
			if (disposed)
				return;
			disposed = true;
			fill.Dispose();
		}
	}
}
