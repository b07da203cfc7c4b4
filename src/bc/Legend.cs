using System;
using System.Drawing;

namespace bc
{
	/// <summary>
	/// Legend of a legacy chart area: where it is docked, its frame, its entries (the ones laid
	/// out now and the ones read from the chart with their fonts and deleted flags) and the symbol
	/// and spacing sizes the legend layout uses.
	/// </summary>
	internal class Legend : auq.IChartLegend, IDisposable
	{
		private l.ChartArea area;

		private bxy.BarFill frame;

		private ank.SeriesCollection items;

		private ank.SeriesCollection entries;

		private bwb.LegendDockStyle position = bwb.LegendDockStyle.Right;

		private bool vertical = true;

		private bool scaleChanged;

		/// <summary>
		/// True when the legend lists the points of one series instead of the series.
		/// </summary>
		internal bool PerPointLegend;

		internal Legend(l.ChartArea area)
		{
			this.area = area;
			frame = new bxy.BarFill(area, this);
			items = new ank.SeriesCollection(area);
			entries = new ank.SeriesCollection(area);
		}

		internal l.ChartArea GetChartArea()
		{
			return area;
		}

		internal bxy.BarFill GetLegendFrame()
		{
			return frame;
		}

		public bau.IChartElement GetFrame()
		{
			return frame;
		}

		/// <summary>
		/// The entries laid out for drawing.
		/// </summary>
		internal ank.SeriesCollection GetItems()
		{
			return items;
		}

		/// <summary>
		/// The entries read from the chart, with their fonts and deleted flags.
		/// </summary>
		internal ank.SeriesCollection GetEntries()
		{
			return entries;
		}

		public ahm.ISeriesCollection LegendEntries
		{
			get
			{
				return entries;
			}
		}

		internal bwb.LegendDockStyle GetPosition()
		{
			return position;
		}

		public void SetPosition(bwb.LegendDockStyle value)
		{
			position = value;
		}

		public void SetScaleChanged(bool value)
		{
			scaleChanged = value;
		}

		/// <summary>
		/// True while the entries are listed one under the other.
		/// </summary>
		internal bool IsVertical()
		{
			return vertical;
		}

		internal void SetVertical(bool value)
		{
			vertical = value;
		}

		/// <summary>
		/// The entries are drawn in reverse order when the legend has been rescaled by hand.
		/// </summary>
		internal bool IsScaleChanged()
		{
			return scaleChanged;
		}

		private float LineHeight()
		{
			Font font = frame.Font;
			if (font == null)
				return 0f;
			return font.GetHeight(96f);
		}

		/// <summary>
		/// Height of a legend symbol: one line of the legend font.
		/// </summary>
		internal float GetSymbolHeight()
		{
			return LineHeight();
		}

		/// <summary>
		/// Width of a legend symbol.
		/// </summary>
		internal float GetSymbolWidth()
		{
			return LineHeight();
		}

		/// <summary>
		/// Size of the symbol of a line entry (trendlines and line series): twice as wide.
		/// </summary>
		internal SizeF GetLineSymbolSize()
		{
			return new SizeF(2f * GetSymbolWidth(), GetSymbolHeight());
		}

		/// <summary>
		/// Space between two entries.
		/// </summary>
		internal int GetEntrySpacing()
		{
			return (int)(LineHeight() / 2f + 0.5f);
		}

		/// <summary>
		/// Space between a symbol and its text.
		/// </summary>
		internal int GetLabelSpacing()
		{
			return (int)(LineHeight() / 3f + 0.5f);
		}

		/// <summary>
		/// Smallest space allowed between two entries.
		/// </summary>
		internal float GetMinEntrySpacing()
		{
			return GetEntrySpacing() / 2f;
		}

		/// <summary>
		/// Smallest space allowed between a symbol and its text.
		/// </summary>
		internal float GetMinLabelSpacing()
		{
			return GetLabelSpacing() / 2f;
		}

		/// <summary>
		/// Number of entries the legend shows for the series: one per point when the legend lists
		/// points, else one per series entry.
		/// </summary>
		internal int GetEntryCount(age.ChartSeries series)
		{
			if (PerPointLegend && series != null)
				return series.GetPoints().Count;
			return items.Count;
		}

		/// <summary>
		/// True when the entry at the index was deleted from the legend.
		/// </summary>
		internal bool IsEntryDeleted(int index)
		{
			bwe.LegendItem entry = entries.FindById(index);
			return entry != null && entry.IsDeleted;
		}

		public void Dispose()
		{
			frame.Dispose();
		}
	}
}
