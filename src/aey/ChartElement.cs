using System.Drawing;

namespace aey
{
	/// <summary>
	/// Data table of a legacy chart: the table under the plot with one row per series. Holds its
	/// rectangle, font, lines, which lines and keys are shown and the sizes the layout measured.
	/// </summary>
	internal class ChartElement : aen.IChartDataTable
	{
		private const int Margin = 3;

		private l.ChartArea area;

		/// <summary>
		/// Rectangle of the table.
		/// </summary>
		internal Rectangle yrm;

		private Font font;

		private Color fontColor = Color.Black;

		private cma.LineStyle border;

		private bool horizontalLines = true;

		private bool verticalLines = true;

		private bool outlineShown = true;

		private bool keysShown = true;

		private Size headerSize;

		private int rowsHeight;

		private int captionHeight;

		private ank.SeriesCollection items;

		internal ChartElement(l.ChartArea area)
		{
			this.area = area;
			font = area.Font;
			fontColor = area.FontColor;
			border = new cma.LineStyle(area);
			items = new ank.SeriesCollection(area);
		}

		/// <summary>
		/// The chart area the table belongs to.
		/// </summary>
		internal l.ChartArea GetChartArea()
		{
			return area;
		}

		/// <summary>
		/// Legend entries of the series, one row each.
		/// </summary>
		internal ank.SeriesCollection GetEntries()
		{
			return items;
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

		internal cma.LineStyle GetBorder()
		{
			return border;
		}

		public btu.ILineFormat Border
		{
			get
			{
				return border;
			}
		}

		/// <summary>
		/// Margin around the text of a cell.
		/// </summary>
		internal int GetCellMargin()
		{
			return Margin;
		}

		/// <summary>
		/// Inset of a row header text from the left of the header.
		/// </summary>
		internal int GetHeaderTextInset()
		{
			return Margin;
		}

		/// <summary>
		/// Inset of the legend key from the left of the row header.
		/// </summary>
		internal int GetKeyInset()
		{
			return Margin;
		}

		/// <summary>
		/// Width of the legend key: one line of the font.
		/// </summary>
		internal int GetKeyWidth()
		{
			return (int)(KeySize() + 0.5f);
		}

		/// <summary>
		/// Height of the filled block of a legend key.
		/// </summary>
		internal float GetKeyBlockHeight()
		{
			return KeySize() / 2f;
		}

		/// <summary>
		/// Height of the legend key area.
		/// </summary>
		internal float GetKeyHeight()
		{
			return KeySize();
		}

		private float KeySize()
		{
			if (font == null)
				return 0f;
			return font.GetHeight(96f);
		}

		internal Size GetHeaderSize()
		{
			return headerSize;
		}

		internal void SetHeaderSize(Size value)
		{
			headerSize = value;
		}

		/// <summary>
		/// Height of the rows under the header.
		/// </summary>
		internal int GetBodyHeight()
		{
			return rowsHeight;
		}

		internal void SetBodyHeight(int value)
		{
			rowsHeight = value;
		}

		/// <summary>
		/// Height of the category caption row.
		/// </summary>
		internal int GetCaptionHeight()
		{
			return captionHeight;
		}

		internal void SetCaptionHeight(int value)
		{
			captionHeight = value;
		}

		/// <summary>
		/// True when each row header shows the series' legend key.
		/// </summary>
		internal bool HasLegendKeys()
		{
			return keysShown;
		}

		public void SetShowFill(bool value)
		{
			keysShown = value;
		}

		/// <summary>
		/// True when lines are drawn between the rows.
		/// </summary>
		internal bool HasHorizontalLines()
		{
			return horizontalLines;
		}

		public void SetShowBorder(bool value)
		{
			horizontalLines = value;
		}

		/// <summary>
		/// True when lines are drawn between the columns.
		/// </summary>
		internal bool HasVerticalLines()
		{
			return verticalLines;
		}

		public void SetShowOutline(bool value)
		{
			verticalLines = value;
		}

		public bool IsOutlineShown
		{
			get
			{
				return outlineShown;
			}
			set
			{
				outlineShown = value;
			}
		}
	}
}
