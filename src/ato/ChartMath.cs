using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

namespace ato
{
	/// <summary>
	/// Number, rectangle and date helpers of the legacy chart engine, and the small layout steps
	/// it shares between its renderers: category and value axis set-up, stacked bar values and
	/// the drawing of error bars.
	/// </summary>
	internal static class ChartMath
	{
		/// <summary>
		/// Share of the chart width a data label may take before its text wraps.
		/// </summary>
		internal const float zcn = 0.2f;

		/// <summary>
		/// Steepest angle, in degrees, at which an axis line still counts as flat.
		/// </summary>
		internal const int zco = 45;

		internal static double ToLogValue(double value)
		{
			return Math.Log10(value);
		}

		internal static double ToLogScale(double value)
		{
			return Math.Log10(value);
		}

		/// <summary>
		/// Inverse of ToLogValue: 3 gives 1000.
		/// </summary>
		internal static double Pow10(double value)
		{
			return Math.Pow(10.0, value);
		}

		/// <summary>
		/// a - b worked out in decimal where the values allow, so 0.3 - 0.1 gives 0.2 exactly.
		/// </summary>
		internal static double SubtractDecimal(double a, double b)
		{
			decimal x, y;
			if (TryDecimal(a, out x) && TryDecimal(b, out y))
				return (double)(x - y);
			return a - b;
		}

		/// <summary>
		/// a + b worked out in decimal where the values allow, so 0.1 + 0.2 gives 0.3 exactly.
		/// </summary>
		internal static double AddDecimal(double a, double b)
		{
			decimal x, y;
			if (TryDecimal(a, out x) && TryDecimal(b, out y))
				return (double)(x + y);
			return a + b;
		}

		private static bool TryDecimal(double value, out decimal result)
		{
			result = 0m;
			if (double.IsNaN(value) || double.IsInfinity(value) || Math.Abs(value) > 7.9e27)
				return false;
			result = (decimal)value;
			return true;
		}

		internal static double ToLogarithm(double value)
		{
			return Math.Log10(value);
		}

		/// <summary>
		/// The value cut to 15 significant digits, which drops the noise of binary arithmetic:
		/// 0.1 + 0.2 gives 0.3.
		/// </summary>
		internal static double Normalize(double value)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
				return value;
			return double.Parse(value.ToString("G15", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The value passed through decimal where it fits, which gives it its shortest decimal
		/// form.
		/// </summary>
		internal static double RoundDecimal(double value)
		{
			decimal result;
			if (TryDecimal(value, out result))
				return (double)result;
			return value;
		}

		/// <summary>
		/// Distance between two values, worked out like SubtractDecimal.
		/// </summary>
		internal static double Distance(double a, double b)
		{
			return Math.Abs(SubtractDecimal(a, b));
		}

		internal static double Truncate(double value)
		{
			return Math.Truncate(value);
		}

		/// <summary>
		/// The value rounded to the nearest whole number, as RoundToInt.
		/// </summary>
		internal static int ToInt(float value)
		{
			return RoundToInt(value);
		}

		/// <summary>
		/// The value rounded to the given number of decimals (0 to 15).
		/// </summary>
		internal static double RoundToDecimals(double value, int decimals)
		{
			if (decimals < 0)
				decimals = 0;
			if (decimals > 15)
				decimals = 15;
			return Math.Round(value, decimals);
		}

		/// <summary>
		/// Number of decimals the value is written with, at most 15: 0.25 gives 2, 10 gives 0.
		/// </summary>
		internal static int CountDecimals(double value)
		{
			string text = Math.Abs(value).ToString("R", CultureInfo.InvariantCulture);
			int exponent = 0;
			int e = text.IndexOfAny(new char[] { 'E', 'e' });
			if (e >= 0)
			{
				exponent = int.Parse(text.Substring(e + 1), CultureInfo.InvariantCulture);
				text = text.Substring(0, e);
			}
			int point = text.IndexOf('.');
			int decimals = point < 0 ? 0 : text.Length - point - 1;
			decimals -= exponent;
			if (decimals < 0)
				decimals = 0;
			if (decimals > 15)
				decimals = 15;
			return decimals;
		}

		/// <summary>
		/// The value rounded up to a whole number.
		/// </summary>
		internal static int RoundUp(double value)
		{
			return (int)Math.Ceiling(value);
		}

		internal static int CeilingToInt(float value)
		{
			return (int)Math.Ceiling(value);
		}

		/// <summary>
		/// The value rounded to the nearest whole number, halves away from zero.
		/// </summary>
		internal static int RoundToInt(double value)
		{
			return (int)Math.Round(value, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// The value rounded down to a whole number.
		/// </summary>
		internal static int RoundDown(double value)
		{
			return (int)Math.Floor(value);
		}

		internal static int FloorToInt(float value)
		{
			return (int)Math.Floor(value);
		}

		/// <summary>
		/// Power of ten of the value's magnitude: 1 for 10 to 99, 6 for a million, 0 for 0.
		/// </summary>
		internal static int GetPowerOfTen(double value)
		{
			if (value == 0.0 || double.IsNaN(value) || double.IsInfinity(value))
				return 0;
			return (int)Math.Floor(Math.Log10(Math.Abs(value)));
		}

		/// <summary>
		/// True for a rectangle without area.
		/// </summary>
		internal static bool IsEmptyRectangle(Rectangle rect)
		{
			return rect.Width <= 0 || rect.Height <= 0;
		}

		/// <summary>
		/// The rectangle with a negative width or height turned around, so it has the same
		/// corners with a positive size.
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
		/// Makes the rectangle the largest square centred in it, the room of a pie.
		/// </summary>
		internal static void MakeCenteredSquare(ref Rectangle rect)
		{
			int side = Math.Min(rect.Width, rect.Height);
			rect.X += (rect.Width - side) / 2;
			rect.Y += (rect.Height - side) / 2;
			rect.Width = side;
			rect.Height = side;
		}

		/// <summary>
		/// Keeps a plot rectangle that lost too much room from getting a negative size.
		/// </summary>
		internal static void ClampNegativeSize(ref Rectangle rect)
		{
			if (rect.Width < 0)
				rect.Width = 0;
			if (rect.Height < 0)
				rect.Height = 0;
		}

		/// <summary>
		/// Reference width the tick label offset (in percent) is measured against: 250 for a
		/// vertical axis and 300 for a horizontal one.
		/// </summary>
		internal static float GetLabelOffsetReference(l.ChartArea area, bool vertical)
		{
			return vertical ? 250f : 300f;
		}

		/// <summary>
		/// The date of a serial number: day 1 is 1 January 1900 (the 1900 system counts a
		/// 29 February 1900, so serials below 61 are one day off the OLE date), or 2 January
		/// 1904 in the 1904 system.
		/// </summary>
		internal static DateTime SerialToDate(double serial, bool date1904)
		{
			if (date1904)
				serial += 1462.0;
			else if (serial < 61.0)
				serial += 1.0;
			if (serial < -657434.0)
				serial = -657434.0;
			if (serial > 2958465.0)
				serial = 2958465.0;
			return DateTime.FromOADate(serial);
		}

		/// <summary>
		/// The serial number of a date; the inverse of SerialToDate.
		/// </summary>
		internal static double DateToSerial(DateTime date, bool date1904)
		{
			double serial = date.ToOADate();
			if (date1904)
				return serial - 1462.0;
			if (serial < 61.0)
				serial -= 1.0;
			return serial;
		}

		/// <summary>
		/// The value as a whole number when it is one or reads as one (numbers and numeric
		/// text), else the fallback.
		/// </summary>
		internal static int ToIntOrDefault(object value, int fallback)
		{
			if (value == null)
				return fallback;
			double number;
			if (value is string)
			{
				if (!double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
					return fallback;
			}
			else
			{
				try
				{
					number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				}
				catch (InvalidCastException)
				{
					return fallback;
				}
				catch (FormatException)
				{
					return fallback;
				}
			}
			if (double.IsNaN(number) || number > int.MaxValue || number < int.MinValue)
				return fallback;
			return (int)Math.Round(number);
		}

		/// <summary>
		/// Sets up a category axis for its categories: with no category labels the slots are
		/// counted from the longest series, which the axis then keeps as its maximum (yob).
		/// </summary>
		internal static void SetUpCategoryAxis(bgq.Axis axis, ArrayList categories, App.Charting4.SeriesCollection series)
		{
			if (categories != null && categories.Count > 0)
			{
				axis.yob = false;
				return;
			}
			axis.yob = true;
			if (series.Count > 0 && axis.imethod_5())
			{
				axis.MaxValue = series.MaxPointCount();
				axis.imethod_6(true);
			}
		}

		/// <summary>
		/// Sets up the axes of a chart group from its first series: XY and radar series are
		/// plotted on the tick marks of their category axis, the others between them.
		/// </summary>
		internal static void SetUpAxes(bgq.Axis categoryAxis, bgq.Axis valueAxis, App.Charting4.SeriesCollection series, age.ChartSeries first)
		{
			if (series.Count == 0 || first == null)
				return;
			if (first.IsXYType() || first.IsRadarType())
				categoryAxis.AxisBetweenCategories = false;
			if (first.IsLinearGauge() && valueAxis.imethod_5())
			{
				valueAxis.MaxValue = 1.0;
				valueAxis.imethod_6(true);
			}
		}

		/// <summary>
		/// Stacks the point of one series on those of the series before it in the category (those
		/// of the same sign). On return baseValue is the top of the stack with this point and
		/// value the height of its own piece, both cut to the axis range; false when the piece
		/// lies wholly outside it.
		/// </summary>
		internal static bool TryStackValue(ref double value, out double baseValue, IList seriesList, int seriesIndex, int pointIndex, double max, double min)
		{
			double bottom = StackBase(seriesList, seriesIndex, pointIndex, value);
			double top = bottom + value;
			baseValue = top;
			if (!ClipStack(ref top, ref bottom, max, min))
				return false;
			baseValue = top;
			value = top - bottom;
			return true;
		}

		/// <summary>
		/// TryStackValue.
		/// </summary>
		internal static bool TryGetStackedValue(ref double value, out double stackTop, IList seriesList, int seriesIndex, int pointIndex, double max, double min)
		{
			return TryStackValue(ref value, out stackTop, seriesList, seriesIndex, pointIndex, max, min);
		}

		/// <summary>
		/// Sum of the absolute values of all series at the category, the 100% of a percent
		/// stacked bar.
		/// </summary>
		internal static double SumAbsoluteValues(IList seriesList, int pointIndex)
		{
			double total = 0.0;
			for (int i = 0; i < seriesList.Count; i++)
			{
				acj.DataPoint point = PointOf(seriesList[i], pointIndex);
				if (point != null)
					total += Math.Abs(point.YValue);
			}
			return total;
		}

		/// <summary>
		/// As TryStackValue for a percent stacked bar: the stack is cut to the axis range in percent of
		/// total, and the top and height are given back as values.
		/// </summary>
		internal static bool TryStackPercentValue(ref double value, out double baseValue, IList seriesList, int seriesIndex, int pointIndex, bgq.Axis axis, double total)
		{
			double bottom = StackBase(seriesList, seriesIndex, pointIndex, value);
			baseValue = bottom + value;
			if (total == 0.0)
				return false;
			double topPercent = (bottom + value) * 100.0 / total;
			double bottomPercent = bottom * 100.0 / total;
			if (!ClipStack(ref topPercent, ref bottomPercent, axis.MaxValue, axis.MinValue))
				return false;
			baseValue = topPercent * total / 100.0;
			value = (topPercent - bottomPercent) * total / 100.0;
			return true;
		}

		private static acj.DataPoint PointOf(object series, int pointIndex)
		{
			age.ChartSeries s = series as age.ChartSeries;
			if (s == null)
				return null;
			acj.DataPoint point = s.GetPoints().GetPoint(pointIndex);
			if (point == null || point.imethod_0() || point.IsError())
				return null;
			return point;
		}

		private static double StackBase(IList seriesList, int seriesIndex, int pointIndex, double value)
		{
			double sum = 0.0;
			for (int i = 0; i < seriesIndex && i < seriesList.Count; i++)
			{
				acj.DataPoint point = PointOf(seriesList[i], pointIndex);
				if (point == null)
					continue;
				if ((point.YValue >= 0) == (value >= 0))
					sum += point.YValue;
			}
			return sum;
		}

		/// <summary>
		/// Cuts a piece of a stack to the range min..max; false when it lies wholly outside.
		/// </summary>
		private static bool ClipStack(ref double top, ref double bottom, double max, double min)
		{
			if (Math.Max(top, bottom) < min || Math.Min(top, bottom) > max)
				return false;
			top = Math.Min(Math.Max(top, min), max);
			bottom = Math.Min(Math.Max(bottom, min), max);
			return true;
		}

		/// <summary>
		/// Draws the error bars placed for a series while it was drawn, inside the plot: Y bars
		/// (X bars of a horizontal bar chart) up and down from each point, X bars to the sides,
		/// each side only when DisplayType asks for it, with a short cap at each end.
		/// </summary>
		internal static void DrawErrorBars(Graphics2.RenderContext context, bdw.ErrorBar errorBar, Stacking.ChartType type, Rectangle plot)
		{
			if (errorBar == null)
				return;
			ArrayList positions = errorBar.TakePositions();
			if (errorBar.DisplayType == bcj.DisplayMode.None || !errorBar.GetLine().IsVisible())
				return;
			bool horizontal = errorBar.IsXBar() != IsHorizontalType(type);
			bool drawMinus = errorBar.DisplayType == bcj.DisplayMode.Both || errorBar.DisplayType == bcj.DisplayMode.Minus;
			bool drawPlus = errorBar.DisplayType == bcj.DisplayMode.Both || errorBar.DisplayType == bcj.DisplayMode.Plus;
			const float cap = 3f;
			using (Pen pen = Charting.Lines.LineHelper.CreateLinePen(errorBar.GetLine()))
			{
				for (int i = 0; i < positions.Count; i++)
				{
					object[] entry = (object[])positions[i];
					PointF origin = (PointF)entry[0];
					float minus = (float)entry[1];
					float plus = (float)entry[2];
					if (drawMinus)
						DrawBar(context, pen, origin, horizontal ? -minus : minus, horizontal, cap, plot);
					if (drawPlus)
						DrawBar(context, pen, origin, horizontal ? plus : -plus, horizontal, cap, plot);
				}
			}
		}

		private static void DrawBar(Graphics2.RenderContext context, Pen pen, PointF origin, float length, bool horizontal, float cap, Rectangle plot)
		{
			PointF end = horizontal ? new PointF(origin.X + length, origin.Y) : new PointF(origin.X, origin.Y + length);
			if (end.X < plot.Left) end.X = plot.Left;
			if (end.X > plot.Right) end.X = plot.Right;
			if (end.Y < plot.Top) end.Y = plot.Top;
			if (end.Y > plot.Bottom) end.Y = plot.Bottom;
			context.imethod_16(pen, origin.X, origin.Y, end.X, end.Y);
			if (horizontal)
				context.imethod_16(pen, end.X, end.Y - cap, end.X, end.Y + cap);
			else
				context.imethod_16(pen, end.X - cap, end.Y, end.X + cap, end.Y);
		}

		private static bool IsHorizontalType(Stacking.ChartType type)
		{
			switch (type)
			{
				case Stacking.ChartType.Bar:
				case Stacking.ChartType.BarStacked:
				case Stacking.ChartType.Bar100PercentStacked:
				case Stacking.ChartType.Bar3DClustered:
				case Stacking.ChartType.Bar3DStacked:
				case Stacking.ChartType.Bar3D100PercentStacked:
				case Stacking.ChartType.ConicalBar:
				case Stacking.ChartType.ConicalBarStacked:
				case Stacking.ChartType.ConicalBar100PercentStacked:
				case Stacking.ChartType.CylindricalBar:
				case Stacking.ChartType.CylindricalBarStacked:
				case Stacking.ChartType.CylindricalBar100PercentStacked:
				case Stacking.ChartType.PyramidBar:
				case Stacking.ChartType.PyramidBarStacked:
				case Stacking.ChartType.PyramidBar100PercentStacked:
					return true;
			}
			return false;
		}
	}
}
