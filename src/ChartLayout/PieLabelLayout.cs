using System;
using System.Drawing;

namespace ChartLayout
{
	/// <summary>
	/// Pie helpers of the legacy layout (Charting.Layout.ChartLayoutHelper): room for the data
	/// labels around a pie, the shape of the pie's rectangle, and the drawing of the pie series.
	/// </summary>
	internal static class PieLabelLayout
	{
		/// <summary>
		/// Takes the room the data labels of a pie need outside it from the plot rectangle: the
		/// size of the largest label text on every side. Other chart types keep the rectangle.
		/// </summary>
		internal static void AdjustLabelBounds(l.ChartArea area, ref Rectangle bounds)
		{
			if (area.Type != Stacking.ChartType.Pie && area.Type != Stacking.ChartType.Pie3D)
				return;
			if (area.GetSeriesCollection().Count == 0 || area.imethod_0() == null)
				return;
			age.ChartSeries series = (age.ChartSeries)area.GetSeriesCollection().GetSortedSeries()[0];
			Charting14.DataLabel label = series.GetDataLabel();
			if (!label.HasContent())
				return;
			Font font = label.GetSeries().Font;
			if (font == null)
				return;
			Size largest = Size.Empty;
			for (int i = 0; i < series.GetPoints().Count; i++)
			{
				acj.DataPoint point = series.GetPoints().GetPoint(i);
				if (point == null || point.imethod_0())
					continue;
				string text = App.Charts.Labels.DataLabelLayout.FormatValue(area.GetNumberFormats(), point.YValue, point.GetNumberFormat(), point.HasCustomFormat());
				Size size = TextMeasurement.TextMeasurer.MeasureTextBox(area.imethod_0(), text, font);
				if (size.Width > largest.Width)
					largest.Width = size.Width;
				if (size.Height > largest.Height)
					largest.Height = size.Height;
			}
			// The rectangle never shrinks below half its size.
			int dx = Math.Min(largest.Width, bounds.Width / 4);
			int dy = Math.Min(largest.Height, bounds.Height / 4);
			bounds.Inflate(-dx, -dy);
		}

		/// <summary>
		/// Makes the rectangle the one the pie is drawn in, less the inset on every side: a
		/// centred square, and for a 3-D pie a flattened one whose height follows the elevation.
		/// </summary>
		internal static void FitRectangleToSlope(ref Rectangle bounds, l.ChartArea area, int inset)
		{
			bounds.Inflate(-inset, -inset);
			ato.ChartMath.MakeCenteredSquare(ref bounds);
			if (area.Type == Stacking.ChartType.Pie3D)
			{
				double slope = Math.Sin(Math.Abs(area.Elevation) * Math.PI / 180.0);
				if (slope < 0.25)
					slope = 0.25;
				int height = (int)(bounds.Height * slope);
				bounds.Y += (bounds.Height - height) / 2;
				bounds.Height = height;
			}
		}

		/// <summary>
		/// Draws the pie series of the area in its plot rectangle.
		/// </summary>
		internal static void RenderPieChart(Graphics2.RenderContext context, l.ChartArea area)
		{
			Rectangle plot = area.GetPlotArea().yqb;
			System.Collections.ArrayList sorted = area.GetSeriesCollection().GetSortedSeries();
			for (int i = 0; i < sorted.Count; i++)
			{
				age.ChartSeries series = (age.ChartSeries)sorted[i];
				if (series.IsPieType())
				{
					Charting19.PieChartPainter.PaintPoint(context, plot, series);
					// A pie shows one series, the first in plot order.
					return;
				}
			}
		}
	}
}
