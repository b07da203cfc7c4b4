using System;
using System.Collections;
using System.Drawing;

namespace ErrorBars
{
	/// <summary>
	/// The X or Y error bars of a series of the modern chart canvas: how their length is found
	/// (custom values per point, a fixed amount, a percentage of the value ...), which sides are
	/// drawn and with which line. The layout records each bar it places (origin and the pixel
	/// lengths of its minus and plus side); cok.MathHelper.DrawErrorBars draws them afterwards.
	/// </summary>
	internal class ErrorBar : aav.IErrorBar
	{
		/// <summary>
		/// One placed error bar: its origin and the lengths of its two sides in pixels.
		/// </summary>
		internal class Segment
		{
			internal PointF Origin;

			internal float Minus;

			internal float Plus;

			internal Segment(PointF origin, float minus, float plus)
			{
				Origin = origin;
				Minus = minus;
				Plus = plus;
			}
		}

		private ChartModel2.ChartArea area;

		private SeriesModel.Series2 series;

		private bool isXBar;

		private ErrorKinds.ErrorBarType type = ErrorKinds.ErrorBarType.Fixed;

		private double amount = 1.0;

		private bcj.DisplayMode displayType = bcj.DisplayMode.None;

		private ArrayList plusValues = new ArrayList();

		private ArrayList minusValues = new ArrayList();

		private bool linked;

		private Canvas2.LineFormat border;

		private ArrayList segments = new ArrayList();

		internal ErrorBar(ChartModel2.ChartArea area, SeriesModel.Series2 series, bool isXBar)
		{
			this.area = area;
			this.series = series;
			this.isXBar = isXBar;
			border = new Canvas2.LineFormat(area, bjn.LineKind.Automatic);
		}

		internal SeriesModel.Series2 GetSeries()
		{
			return series;
		}

		/// <summary>
		/// True for the bars along the X values of an XY series.
		/// </summary>
		internal bool IsXBar()
		{
			return isXBar;
		}

		public ErrorKinds.ErrorBarType Type
		{
			get { return type; }
			set { type = value; }
		}

		public double Amount
		{
			get { return amount; }
			set { amount = value; }
		}

		public bcj.DisplayMode DisplayType
		{
			get { return displayType; }
			set { displayType = value; }
		}

		/// <summary>
		/// Custom lengths of the plus sides, one per point.
		/// </summary>
		internal ArrayList PlusValue
		{
			get { return plusValues; }
		}

		internal ArrayList MinusValue
		{
			get { return minusValues; }
		}

		public void SetPlusValues(object[] values)
		{
			plusValues = new ArrayList(values);
		}

		public void SetMinusValues(object[] values)
		{
			minusValues = new ArrayList(values);
		}

		public void SetLinked(bool value)
		{
			linked = value;
		}

		internal bool IsLinked()
		{
			return linked;
		}

		internal Canvas2.LineFormat GetBorder()
		{
			return border;
		}

		public btu.ILineFormat Border
		{
			get { return border; }
		}

		/// <summary>
		/// A custom value as a number: numbers and numeric text convert, anything else gives 0.
		/// </summary>
		internal double ToNumber(object value)
		{
			if (value == null)
				return 0.0;
			if (value is double)
				return (double)value;
			if (value is string)
			{
				double parsed;
				if (double.TryParse((string)value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out parsed))
					return parsed;
				return 0.0;
			}
			if (value is IConvertible && !(value is bool) && !(value is DateTime))
				return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
			return 0.0;
		}

		/// <summary>
		/// Records a bar placed by the layout at origin with the pixel lengths of its sides.
		/// </summary>
		internal void AddSegment(PointF origin, float minusLength, float plusLength)
		{
			segments.Add(new Segment(origin, minusLength, plusLength));
		}

		internal ArrayList GetSegments()
		{
			return segments;
		}
	}
}
