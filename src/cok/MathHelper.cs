using System;
using System.Collections;
using System.Drawing;

namespace cok
{
	/// <summary>
	/// Arithmetic of the chart layout: pixel rounding, decimal-exact sums and differences of axis
	/// values, serial dates, the running sums of stacked series and the error bars they carry.
	/// Sums and differences are rounded to the decimals of their operands, so stepping an axis by
	/// 0.1 from 0.2 gives 0.3 and not 0.30000000000000004.
	/// </summary>
	internal static class MathHelper
	{
		/// <summary>
		/// Share of the chart width a data label may take before it wraps.
		/// </summary>
		internal static float MaxLabelWidthRatio
		{
			get { return 0.2f; }
		}

		/// <summary>
		/// Days between the 1900 and the 1904 date systems.
		/// </summary>
		private const double Days1904 = 1462.0;

		/// <summary>
		/// Number of decimals of a value as it prints, at most 15. 0.25 gives 2, 3.0 gives 0.
		/// </summary>
		internal static int GetDecimals(double value)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
				return 0;
			string text = Math.Abs(value).ToString("R", System.Globalization.CultureInfo.InvariantCulture);
			int exponent = text.IndexOfAny(new char[] { 'E', 'e' });
			int decimals = 0;
			if (exponent >= 0)
			{
				string mantissa = text.Substring(0, exponent);
				int shift = int.Parse(text.Substring(exponent + 1), System.Globalization.CultureInfo.InvariantCulture);
				int point = mantissa.IndexOf('.');
				int digits = point >= 0 ? mantissa.Length - point - 1 : 0;
				decimals = digits - shift;
			}
			else
			{
				int point = text.IndexOf('.');
				decimals = point >= 0 ? text.Length - point - 1 : 0;
			}
			if (decimals < 0)
				return 0;
			return decimals > 15 ? 15 : decimals;
		}

		/// <summary>
		/// The largest number of decimals among the values.
		/// </summary>
		internal static int GetMaxDecimals(double[] values)
		{
			int max = 0;
			for (int i = 0; i < values.Length; i++)
			{
				int decimals = GetDecimals(values[i]);
				if (decimals > max)
					max = decimals;
			}
			return max;
		}

		/// <summary>
		/// Rounds to the given number of decimals (0 to 15).
		/// </summary>
		internal static double RoundToDecimals(double value, int decimals)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
				return value;
			if (decimals < 0)
				decimals = 0;
			if (decimals > 15)
				decimals = 15;
			return Math.Round(value, decimals);
		}

		internal static double Round(double value, int decimals)
		{
			return RoundToDecimals(value, decimals);
		}

		/// <summary>
		/// Rounds a pixel amount to the nearest whole pixel.
		/// </summary>
		internal static int Round(double value)
		{
			return (int)Math.Round(value, MidpointRounding.AwayFromZero);
		}

		internal static int ToInt(double value)
		{
			return Round(value);
		}

		/// <summary>
		/// Difference a - b, rounded to the decimals of the operands.
		/// </summary>
		internal static double Subtract(double a, double b)
		{
			return RoundToDecimals(a - b, GetMaxDecimals(new double[] { a, b }));
		}

		internal static double Difference(double a, double b)
		{
			return Subtract(a, b);
		}

		/// <summary>
		/// Sum a + b, rounded to the decimals of the operands.
		/// </summary>
		internal static double Add(double a, double b)
		{
			return RoundToDecimals(a + b, GetMaxDecimals(new double[] { a, b }));
		}

		internal static double Floor(double value)
		{
			return Math.Floor(value);
		}

		internal static int Ceiling(double value)
		{
			return (int)Math.Ceiling(value);
		}

		internal static int ToPixel(double value)
		{
			return Round(value);
		}

		internal static int ToPixelSize(double value)
		{
			return Ceiling(value);
		}

		/// <summary>
		/// Number of digits of the whole part of a value: 123.4 gives 3, 0.5 gives 1.
		/// </summary>
		internal static int GetWholeDigits(double value)
		{
			double whole = Math.Floor(Math.Abs(value));
			if (double.IsNaN(whole) || double.IsInfinity(whole))
				return 0;
			return whole < 1.0 ? 1 : (int)Math.Floor(Math.Log10(whole)) + 1;
		}

		/// <summary>
		/// True when the rectangle has no area to draw in.
		/// </summary>
		internal static bool IsEmpty(Rectangle bounds)
		{
			return bounds.Width <= 0 || bounds.Height <= 0;
		}

		/// <summary>
		/// Turns a rectangle with a negative width or height into the same area with positive ones.
		/// </summary>
		internal static RectangleF Normalize(RectangleF rect)
		{
			if (rect.Width < 0)
			{
				rect.X += rect.Width;
				rect.Width = -rect.Width;
			}
			if (rect.Height < 0)
			{
				rect.Y += rect.Height;
				rect.Height = -rect.Height;
			}
			return rect;
		}

		/// <summary>
		/// Same as Normalize, in place for a whole-pixel rectangle.
		/// </summary>
		internal static void NormalizeInPlace(ref Rectangle rect)
		{
			if (rect.Width < 0)
			{
				rect.X += rect.Width;
				rect.Width = -rect.Width;
			}
			if (rect.Height < 0)
			{
				rect.Y += rect.Height;
				rect.Height = -rect.Height;
			}
		}

		/// <summary>
		/// The PointF items of a list as an array, for curves and polygons.
		/// </summary>
		internal static PointF[] ToPointArray(ArrayList points)
		{
			PointF[] result = new PointF[points.Count];
			for (int i = 0; i < points.Count; i++)
				result[i] = (PointF)points[i];
			return result;
		}

		/// <summary>
		/// Serial number of a date in the 1900 or the 1904 date system.
		/// </summary>
		internal static double DateToNumber(DateTime date, bool use1904)
		{
			double number = date.ToOADate();
			if (use1904)
				number -= Days1904;
			return number;
		}

		/// <summary>
		/// Date of a serial number in the 1900 or the 1904 date system.
		/// </summary>
		internal static DateTime NumberToDate(double number, bool use1904)
		{
			if (use1904)
				number += Days1904;
			return DateTime.FromOADate(number);
		}

		/// <summary>
		/// Date of an axis value; isOADate means the 1900 date system.
		/// </summary>
		internal static DateTime ToDateTime(double number, bool isOADate)
		{
			return NumberToDate(number, !isOADate);
		}

		/// <summary>
		/// A value as a whole number, or fallback when it does not convert (text that is no
		/// number, for example).
		/// </summary>
		internal static int ToInt32(object value, int fallback)
		{
			if (value == null)
				return fallback;
			try
			{
				return Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{
				return fallback;
			}
			catch (InvalidCastException)
			{
				return fallback;
			}
			catch (OverflowException)
			{
				return fallback;
			}
		}

		/// <summary>
		/// Sum of the absolute values of all series at one category, the whole of a 100% stack.
		/// Blank points count as nothing.
		/// </summary>
		internal static double SumAtCategory(IList seriesOrder, int pointIndex)
		{
			double total = 0.0;
			for (int i = 0; i < seriesOrder.Count; i++)
			{
				DataPoints2.DataPoint point = ((SeriesModel.Series2)seriesOrder[i]).GetPoints().GetAt(pointIndex);
				if (point != null && !point.imethod_0())
					total += Math.Abs(point.YValue);
			}
			return total;
		}

		/// <summary>
		/// Stacks the value of series stackIndex at a category: stacked is the top of the stack once
		/// the value is added (positive and negative values stack apart), and the segment is cut
		/// to the axis range. Afterwards value is the visible part of the segment and stacked its
		/// outer end. False when the segment lies wholly outside the range.
		/// </summary>
		internal static bool StackValue(ref double value, out double stacked, IList seriesOrder, int stackIndex, int pointIndex, double max, double min)
		{
			bool positive = value >= 0.0;
			stacked = 0.0;
			for (int i = 0; i <= stackIndex && i < seriesOrder.Count; i++)
			{
				DataPoints2.DataPoint point = ((SeriesModel.Series2)seriesOrder[i]).GetPoints().GetAt(pointIndex);
				if (point == null || point.imethod_0())
					continue;
				double y = i == stackIndex ? value : point.YValue;
				if (y >= 0.0 == positive)
					stacked += y;
			}
			double start = stacked - value;
			double low = Math.Min(start, stacked);
			double high = Math.Max(start, stacked);
			if (high < min || low > max)
				return false;
			if (low < min)
				low = min;
			if (high > max)
				high = max;
			if (positive)
			{
				value = high - low;
				stacked = high;
			}
			else
			{
				value = low - high;
				stacked = low;
			}
			return true;
		}

		/// <summary>
		/// StackValue for a 100% stack: the axis range is in percent of the category total.
		/// </summary>
		internal static bool StackPercentValue(ref double value, out double stacked, IList seriesOrder, int stackIndex, int pointIndex, Charting18.Axis valueAxis, double total)
		{
			double whole = Math.Abs(total);
			return StackValue(ref value, out stacked, seriesOrder, stackIndex, pointIndex, valueAxis.MaxValue * whole / 100.0, valueAxis.MinValue * whole / 100.0);
		}

		internal static bool GetStackRange(ref double value, out double stacked, IList seriesOrder, int stackIndex, int pointIndex, Charting18.Axis valueAxis, double total)
		{
			return StackPercentValue(ref value, out stacked, seriesOrder, stackIndex, pointIndex, valueAxis, total);
		}

		/// <summary>
		/// Gives a category axis its category values before layout: the values of the category
		/// labels, or the numbers 1 to the largest point count when there are no labels.
		/// </summary>
		internal static void SetCategoryValues(Charting18.Axis axis, ArrayList labels, SeriesList.SeriesCollection series)
		{
			ArrayList values = new ArrayList();
			if (labels != null && labels.Count > 0)
			{
				for (int i = 0; i < labels.Count; i++)
				{
					Charting.LabelItems.LabelItem label = labels[i] as Charting.LabelItems.LabelItem;
					values.Add(label != null ? label.GetValue() : labels[i]);
				}
			}
			else
			{
				int count = Charting6.AxisHelper.GetMaxPointCount(series.GetSeriesInPlotOrder());
				for (int i = 1; i <= count; i++)
					values.Add((double)i);
			}
			axis.gridLines = values;
		}

		/// <summary>
		/// Prepares the two axes of one axis group for layout: the value axis starts with no tick
		/// values, and for scatter and bubble groups, whose X values are numbers, the category axis
		/// is measured as a value axis too.
		/// </summary>
		internal static void PrepareAxes(Charting18.Axis categoryAxis, Charting18.Axis valueAxis, SeriesList.SeriesCollection series, SeriesModel.Series2 first)
		{
			valueAxis.gridLines = new ArrayList();
			if (first == null || series.Count == 0)
				return;
			switch (first.GetChartType())
			{
				case Stacking.ChartType.Scatter:
				case Stacking.ChartType.ScatterConnectedByCurvesWithDataMarker:
				case Stacking.ChartType.ScatterConnectedByCurvesWithoutDataMarker:
				case Stacking.ChartType.ScatterConnectedByLinesWithDataMarker:
				case Stacking.ChartType.ScatterConnectedByLinesWithoutDataMarker:
				case Stacking.ChartType.Bubble:
				case Stacking.ChartType.Bubble3D:
					categoryAxis.gridLines = new ArrayList();
					categoryAxis.AxisBetweenCategories = false;
					break;
			}
		}

		/// <summary>
		/// Draws the error bars laid out for one series: each bar runs from its origin by the minus
		/// length one way and the plus length the other, with a short cap at each drawn end. Y bars
		/// are vertical except on bar charts, whose values run across; X bars are horizontal.
		/// </summary>
		internal static void DrawErrorBars(Graphics2.RenderContext context, ErrorBars.ErrorBar errorBar, Stacking.ChartType chartType, Rectangle plotArea)
		{
			if (errorBar == null || errorBar.DisplayType == bcj.DisplayMode.None || errorBar.GetSegments().Count == 0)
				return;
			bool horizontal = errorBar.IsXBar() || Charting6.AxisHelper.IsBarLikeType(chartType);
			bool drawMinus = errorBar.DisplayType == bcj.DisplayMode.Both || errorBar.DisplayType == bcj.DisplayMode.Minus;
			bool drawPlus = errorBar.DisplayType == bcj.DisplayMode.Both || errorBar.DisplayType == bcj.DisplayMode.Plus;
			float cap = Math.Max(2f, 3f * context.GetDpiX() / 96f);
			context.SetClip(plotArea);
			try
			{
				foreach (ErrorBars.ErrorBar.Segment segment in errorBar.GetSegments())
				{
					PointF origin = segment.Origin;
					PointF minusEnd = horizontal ? new PointF(origin.X - segment.Minus, origin.Y) : new PointF(origin.X, origin.Y + segment.Minus);
					PointF plusEnd = horizontal ? new PointF(origin.X + segment.Plus, origin.Y) : new PointF(origin.X, origin.Y - segment.Plus);
					PointF from = drawMinus ? minusEnd : origin;
					PointF to = drawPlus ? plusEnd : origin;
					errorBar.GetBorder().DrawLine(from, to);
					if (drawMinus)
						DrawCap(errorBar, minusEnd, horizontal, cap);
					if (drawPlus)
						DrawCap(errorBar, plusEnd, horizontal, cap);
				}
			}
			finally
			{
				context.ResetClip();
			}
		}

		private static void DrawCap(ErrorBars.ErrorBar errorBar, PointF end, bool horizontal, float half)
		{
			if (horizontal)
				errorBar.GetBorder().DrawLine(new PointF(end.X, end.Y - half), new PointF(end.X, end.Y + half));
			else
				errorBar.GetBorder().DrawLine(new PointF(end.X - half, end.Y), new PointF(end.X + half, end.Y));
		}
	}
}
