using System;
using System.Drawing;

namespace aky
{
	/// <summary>
	/// Data table of a modern chart canvas: which lines it draws (between rows, between series
	/// columns, its outline) and whether it shows legend keys, its font and border, the sizes the
	/// layout works out for it and the rectangle it is drawn in (aanr).
	/// </summary>
	internal class ChartPanel : aen.IChartDataTable, IDisposable
	{
		private ChartModel2.ChartArea area;

		private Canvas2.LineFormat border;

		private Charting.Series.SeriesCollection entries;

		private Font font;

		private Color fontColor = Color.Black;

		private bool horizontalLines = true;

		private bool verticalLines = true;

		private bool outline = true;

		private bool legendKeys = true;

		private Size maxLabelSize;

		private int tableHeight;

		private int headerHeight;

		/// <summary>
		/// Rectangle the table is drawn in. Callers move it field by field.
		/// </summary>
		internal Rectangle aanr;

		/// <summary>
		/// Rectangle the table takes below the plot. Callers move it field by field.
		/// </summary>
		internal Rectangle bounds;

		internal ChartPanel(ChartModel2.ChartArea area)
		{
			this.area = area;
			border = new Canvas2.LineFormat(area, bjn.LineKind.Automatic);
			entries = new Charting.Series.SeriesCollection(area);
			font = area.Font;
			fontColor = area.FontColor;
		}

		internal ChartModel2.ChartArea GetChartArea()
		{
			return area;
		}

		/// <summary>
		/// The rows of the table: one entry per series, with its legend key.
		/// </summary>
		internal Charting.Series.SeriesCollection GetEntries()
		{
			return entries;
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

		public Color FontColor
		{
			get { return fontColor; }
			set { fontColor = value; }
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
		/// True when lines are drawn between the series columns.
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
			get { return outline; }
			set { outline = value; }
		}

		/// <summary>
		/// True when each row starts with the series' legend key.
		/// </summary>
		internal bool HasLegendKeys()
		{
			return legendKeys;
		}

		public void SetShowFill(bool value)
		{
			legendKeys = value;
		}

		/// <summary>
		/// Size of the widest and of the tallest row header.
		/// </summary>
		internal Size GetHeaderSize()
		{
			return maxLabelSize;
		}

		internal void SetHeaderSize(Size value)
		{
			maxLabelSize = value;
		}

		/// <summary>
		/// Height of the whole table.
		/// </summary>
		internal int GetBodyHeight()
		{
			return tableHeight;
		}

		internal void SetBodyHeight(int value)
		{
			tableHeight = value;
		}

		/// <summary>
		/// Height of the row of column headers.
		/// </summary>
		internal float GetCaptionHeight()
		{
			return headerHeight;
		}

		internal void SetCaptionHeight(int value)
		{
			headerHeight = value;
		}

		public void Dispose()
		{
			font = null;
		}
	}
}
