using System;
using System.Collections;
using System.Drawing;

namespace dy
{
	/// <summary>
	/// Lays out and draws the legend of a modern chart canvas and the legend keys of the data
	/// table. A legend lists either the series (and trendlines) or, for pies and single series
	/// with varied colours, the points of the first series. Each entry is a key followed by its
	/// text; docked left or right the entries stand in a column, docked at the top or bottom they
	/// run in rows. Laying out takes the legend's room from the rectangle left for the plot.
	/// </summary>
	internal static class LegendItemRenderer
	{
		/// <summary>
		/// Gap between a key and its text, and around the entries, in pixels.
		/// </summary>
		internal static int EntryGap
		{
			get { return 4; }
		}

		private static readonly nc.MarkerStyle[] AutomaticMarkers = new nc.MarkerStyle[]
		{
			nc.MarkerStyle.Diamond, nc.MarkerStyle.Square, nc.MarkerStyle.Triangle, nc.MarkerStyle.X,
			nc.MarkerStyle.Star, nc.MarkerStyle.Circle, nc.MarkerStyle.Plus, nc.MarkerStyle.ShortDash,
			nc.MarkerStyle.LongDash
		};

		/// <summary>
		/// The automatic marker of the series (or point) with the given colour index.
		/// </summary>
		internal static nc.MarkerStyle GetAutomaticMarker(SeriesModel.Series2 series, int index)
		{
			if (index < 0)
				index = -index;
			return AutomaticMarkers[index % AutomaticMarkers.Length];
		}

		/// <summary>
		/// True when the legend lists the points of the first series instead of the series: for
		/// pie and doughnut charts, and for a single series whose points vary in colour.
		/// </summary>
		internal static bool ListsPoints(ChartModel2.ChartArea area)
		{
			SeriesList.SeriesCollection series = area.GetSeriesCollection();
			if (series.Count == 0)
				return false;
			SeriesModel.Series2 first = series.GetSeriesAt(0);
			if (first.IsPieType())
				return true;
			return series.Count == 1 && first.IsColorVaried;
		}

		/// <summary>
		/// Size of a legend key: as high as a line of the legend's font and somewhat wider.
		/// </summary>
		internal static SizeF GetKeySize(Graphics2.RenderContext context, of.Legend legend)
		{
			Font font = legend.GetFrame().Font;
			float dpi = context == null ? 96f : context.GetDpiY();
			float height = font == null ? 8f : font.SizeInPoints * dpi / 72f * 0.7f;
			return new SizeF(height * 1.5f, height);
		}

		/// <summary>
		/// Lays out a legend of the series and trendlines and takes its room from rect.
		/// </summary>
		internal static void LayoutSeriesEntries(Graphics2.RenderContext context, of.Legend legend, ref Rectangle rect)
		{
			Layout(context, legend, GetSeriesEntries(legend), ref rect);
		}

		/// <summary>
		/// Lays out a legend of the points of the series and takes its room from rect.
		/// </summary>
		internal static void LayoutPointEntries(Graphics2.RenderContext context, of.Legend legend, SeriesModel.Series2 series, ref Rectangle rect)
		{
			Layout(context, legend, GetPointEntries(legend, series), ref rect);
		}

		/// <summary>
		/// Centres the legend along the side of the final plot rectangle it is docked to. A legend
		/// placed by hand stays where it is.
		/// </summary>
		internal static void CenterLegend(of.Legend legend, Rectangle plotRect)
		{
			nf.BarFillStyle frame = legend.GetFrame();
			if (!frame.imethod_0() || frame.layoutBounds.IsEmpty)
				return;
			switch (legend.GetPosition())
			{
				case bwb.LegendDockStyle.Left:
				case bwb.LegendDockStyle.Right:
					frame.layoutBounds.Y = plotRect.Y + (plotRect.Height - frame.layoutBounds.Height) / 2;
					break;
				case bwb.LegendDockStyle.Top:
				case bwb.LegendDockStyle.Bottom:
					frame.layoutBounds.X = plotRect.X + (plotRect.Width - frame.layoutBounds.Width) / 2;
					break;
			}
			frame.ApplyLayoutBounds();
		}

		/// <summary>
		/// Draws a legend of the series and trendlines in the rectangle it was laid out in.
		/// </summary>
		internal static void DrawSeriesEntries(Graphics2.RenderContext context, of.Legend legend, bool is3D, SeriesModel.Series2 series)
		{
			Draw(context, legend, GetSeriesEntries(legend));
		}

		/// <summary>
		/// Draws a legend of the points of the series.
		/// </summary>
		internal static void DrawPointEntries(Graphics2.RenderContext context, of.Legend legend, SeriesModel.Series2 series)
		{
			Draw(context, legend, GetPointEntries(legend, series));
		}

		/// <summary>
		/// Draws the key of a series: a line with its marker for the line types, else a box in
		/// its fill and border.
		/// </summary>
		internal static void DrawSeriesKey(Graphics2.RenderContext context, RectangleF rect, SeriesModel.Series2 series)
		{
			if (series.IsDrawnAsLine())
			{
				float middle = rect.Y + rect.Height / 2f;
				series.GetLineFormat().DrawLine(rect.X, middle, rect.Right, middle);
				Charting.Markers.MarkerFormat marker = series.GetMarker();
				if (marker.IsVisible())
					marker.DrawMarkerShape(rect.X + rect.Width / 2f, middle, Math.Min(marker.MarkerSize, rect.Height));
				return;
			}
			series.GetFill().FillRectangle(rect);
			series.GetLineFormat().DrawRectangle(rect);
		}

		/// <summary>
		/// Draws the key of one point of a series: a box in the point's fill and border.
		/// </summary>
		internal static void DrawLegendKey(Graphics2.RenderContext context, RectangleF rect, SeriesModel.Series2 series, int pointIndex)
		{
			DataPoints2.DataPoint point = series.GetPoints().GetAt(pointIndex);
			if (point == null)
			{
				DrawSeriesKey(context, rect, series);
				return;
			}
			point.GetFill().FillRectangle(rect);
			point.GetBorder().DrawRectangle(rect);
		}

		/// <summary>
		/// Draws the key of a legend or data table entry: the key of its series, or a line in the
		/// format of its trendline.
		/// </summary>
		internal static void DrawEntryKey(Graphics2.RenderContext context, of.Legend legend, RectangleF rect, r.Series2 entry)
		{
			if (entry.GetSeries() != null)
			{
				DrawSeriesKey(context, rect, entry.GetSeries());
				return;
			}
			if (entry.GetTrendline() != null)
			{
				float middle = rect.Y + rect.Height / 2f;
				entry.GetTrendline().GetLine().DrawLine(rect.X, middle, rect.Right, middle);
			}
		}

		/// <summary>
		/// The entries the legend lists for the series: text, font, colour, and what the key is
		/// drawn from. Deleted entries are left out.
		/// </summary>
		private static ArrayList GetSeriesEntries(of.Legend legend)
		{
			ArrayList result = new ArrayList();
			Charting.Series.SeriesCollection entries = legend.GetEntries();
			for (int i = 0; i < entries.Count; i++)
			{
				r.Series2 entry = entries.GetSeries(i);
				if (entry.IsDeleted)
					continue;
				string text = entry.GetText();
				if (text == null && entry.GetTrendline() != null)
					text = entry.GetTrendline().Name;
				result.Add(new object[] { text == null ? "" : text, entry.Font, entry.FontColor, entry, -1 });
			}
			return result;
		}

		/// <summary>
		/// The entries the legend lists for the points of a series: one per point, named by its
		/// category label (or its position when there is none).
		/// </summary>
		private static ArrayList GetPointEntries(of.Legend legend, SeriesModel.Series2 series)
		{
			ArrayList result = new ArrayList();
			if (series == null)
				return result;
			ArrayList labels = series.GetChartArea().GetSeriesCollection().GetCategoryValues();
			nf.BarFillStyle frame = legend.GetFrame();
			for (int i = 0; i < series.GetPoints().Count; i++)
			{
				string text = null;
				if (labels != null && i < labels.Count)
				{
					Charting.LabelItems.LabelItem label = labels[i] as Charting.LabelItems.LabelItem;
					if (label != null)
						text = label.GetText() != null && label.GetText().Length > 0 ? label.GetText() : Convert.ToString(label.GetValue(), System.Globalization.CultureInfo.CurrentCulture);
					else if (labels[i] != null)
						text = labels[i].ToString();
				}
				if (text == null || text.Length == 0)
					text = (i + 1).ToString(System.Globalization.CultureInfo.CurrentCulture);
				result.Add(new object[] { text, frame.Font, frame.FontColor, series, i });
			}
			return result;
		}

		/// <summary>
		/// Places the legend frame at the docked side of rect (a corner legend at the top right)
		/// and, unless it overlays the plot, takes its room from rect.
		/// </summary>
		private static void Layout(Graphics2.RenderContext context, of.Legend legend, ArrayList entries, ref Rectangle rect)
		{
			nf.BarFillStyle frame = legend.GetFrame();
			if (entries.Count == 0 || context == null)
			{
				frame.layoutBounds = Rectangle.Empty;
				frame.ApplyLayoutBounds();
				return;
			}
			SizeF key = GetKeySize(context, legend);
			bool horizontal = legend.GetPosition() == bwb.LegendDockStyle.Top || legend.GetPosition() == bwb.LegendDockStyle.Bottom;
			Size size = Measure(context, legend, entries, key, horizontal, horizontal ? rect.Width : rect.Height);
			size.Width = Math.Min(size.Width, Math.Max(rect.Width, 0));
			size.Height = Math.Min(size.Height, Math.Max(rect.Height, 0));
			Rectangle bounds = new Rectangle(0, 0, size.Width, size.Height);
			int gap = EntryGap * 2;
			switch (legend.GetPosition())
			{
				case bwb.LegendDockStyle.Left:
					bounds.X = rect.X;
					bounds.Y = rect.Y + (rect.Height - size.Height) / 2;
					if (!frame.IsOverlay())
					{
						rect.X += size.Width + gap;
						rect.Width -= size.Width + gap;
					}
					break;
				case bwb.LegendDockStyle.Top:
					bounds.X = rect.X + (rect.Width - size.Width) / 2;
					bounds.Y = rect.Y;
					if (!frame.IsOverlay())
					{
						rect.Y += size.Height + gap;
						rect.Height -= size.Height + gap;
					}
					break;
				case bwb.LegendDockStyle.Bottom:
					bounds.X = rect.X + (rect.Width - size.Width) / 2;
					bounds.Y = rect.Bottom - size.Height;
					if (!frame.IsOverlay())
						rect.Height -= size.Height + gap;
					break;
				case bwb.LegendDockStyle.TopRight:
					bounds.X = rect.Right - size.Width;
					bounds.Y = rect.Y;
					if (!frame.IsOverlay())
						rect.Width -= size.Width + gap;
					break;
				default:
					bounds.X = rect.Right - size.Width;
					bounds.Y = rect.Y + (rect.Height - size.Height) / 2;
					if (!frame.IsOverlay())
						rect.Width -= size.Width + gap;
					break;
			}
			if (!frame.imethod_0())
			{
				Rectangle manual = frame.GetManualBounds();
				bounds.X = manual.X;
				bounds.Y = manual.Y;
			}
			frame.layoutBounds = bounds;
			frame.ApplyLayoutBounds();
		}

		/// <summary>
		/// Size of the legend: a column of entries, or rows that wrap at the given length.
		/// </summary>
		private static Size Measure(Graphics2.RenderContext context, of.Legend legend, ArrayList entries, SizeF key, bool horizontal, int length)
		{
			float width = 0f;
			float height = 0f;
			float rowWidth = 0f;
			float rowHeight = 0f;
			foreach (object[] entry in entries)
			{
				SizeF entrySize = MeasureEntry(context, entry, key);
				if (!horizontal)
				{
					width = Math.Max(width, entrySize.Width);
					height += entrySize.Height;
					continue;
				}
				if (rowWidth > 0f && rowWidth + entrySize.Width > length - 2 * EntryGap)
				{
					width = Math.Max(width, rowWidth);
					height += rowHeight;
					rowWidth = 0f;
					rowHeight = 0f;
				}
				rowWidth += entrySize.Width;
				rowHeight = Math.Max(rowHeight, entrySize.Height);
			}
			if (horizontal)
			{
				width = Math.Max(width, rowWidth);
				height += rowHeight;
			}
			return new Size((int)Math.Ceiling(width) + 2 * EntryGap, (int)Math.Ceiling(height) + 2 * EntryGap);
		}

		private static SizeF MeasureEntry(Graphics2.RenderContext context, object[] entry, SizeF key)
		{
			Font font = (Font)entry[1];
			SizeF text = font == null ? SizeF.Empty : ced.TextMeasurer.MeasureUnboundedSize(context, (string)entry[0], font);
			return new SizeF(key.Width + EntryGap + text.Width + EntryGap, Math.Max(key.Height, text.Height) + 2);
		}

		/// <summary>
		/// Draws the frame and the entries inside the laid-out rectangle, in the same order and
		/// rows as Measure placed them.
		/// </summary>
		private static void Draw(Graphics2.RenderContext context, of.Legend legend, ArrayList entries)
		{
			nf.BarFillStyle frame = legend.GetFrame();
			Rectangle bounds = frame.drawBounds;
			if (context == null || entries.Count == 0 || bounds.Width <= 0 || bounds.Height <= 0)
				return;
			frame.GetFill().aatu(bounds);
			frame.GetBorder().Draw(bounds);
			SizeF key = GetKeySize(context, legend);
			bool horizontal = legend.GetPosition() == bwb.LegendDockStyle.Top || legend.GetPosition() == bwb.LegendDockStyle.Bottom;
			float x = bounds.X + EntryGap;
			float y = bounds.Y + EntryGap;
			float rowHeight = 0f;
			foreach (object[] entry in entries)
			{
				SizeF entrySize = MeasureEntry(context, entry, key);
				if (horizontal && x > bounds.X + EntryGap && x + entrySize.Width > bounds.Right - EntryGap)
				{
					x = bounds.X + EntryGap;
					y += rowHeight;
					rowHeight = 0f;
				}
				if (y + entrySize.Height > bounds.Bottom + 1)
					break;
				RectangleF keyRect = new RectangleF(x, y + (entrySize.Height - key.Height) / 2f, key.Width, key.Height);
				object owner = entry[3];
				if (owner is r.Series2)
					DrawEntryKey(context, legend, keyRect, (r.Series2)owner);
				else if (owner is SeriesModel.Series2)
					DrawLegendKey(context, keyRect, (SeriesModel.Series2)owner, (int)entry[4]);
				Font font = (Font)entry[1];
				if (font != null)
				{
					using (Brush brush = new SolidBrush((Color)entry[2]))
					using (StringFormat format = new StringFormat())
					{
						format.LineAlignment = StringAlignment.Center;
						RectangleF textRect = new RectangleF(keyRect.Right + EntryGap, y, entrySize.Width - key.Width - EntryGap, entrySize.Height);
						context.DrawString((string)entry[0], font, brush, textRect, format);
					}
				}
				if (horizontal)
				{
					x += entrySize.Width;
					rowHeight = Math.Max(rowHeight, entrySize.Height);
				}
				else
					y += entrySize.Height;
			}
		}
	}
}
