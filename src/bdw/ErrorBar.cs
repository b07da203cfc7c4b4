using System;
using System.Collections;
using System.Drawing;

namespace bdw
{
	/// <summary>
	/// The X or Y error bars of a legacy chart series: how their length is found (custom values,
	/// a fixed amount or a percentage), which sides are drawn, their line, and the bars placed at
	/// the points while the series is drawn.
	/// </summary>
	internal class ErrorBar : aav.IErrorBar
	{
		private l.ChartArea area;

		private age.ChartSeries series;

		private ErrorKinds.ErrorBarType type = ErrorKinds.ErrorBarType.Fixed;

		private bcj.DisplayMode displayType = bcj.DisplayMode.None;

		private double amount = 1.0;

		private ArrayList minusValues = new ArrayList();

		private ArrayList plusValues = new ArrayList();

		private cma.LineStyle line;

		private bool linked;

		private ArrayList positions = new ArrayList();

		internal ErrorBar(l.ChartArea area, age.ChartSeries series)
		{
			this.area = area;
			this.series = series;
			line = new cma.LineStyle(area);
		}

		public ErrorKinds.ErrorBarType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public bcj.DisplayMode DisplayType
		{
			get
			{
				return displayType;
			}
			set
			{
				displayType = value;
			}
		}

		/// <summary>
		/// Fixed amount, or percentage of the value, of the bars.
		/// </summary>
		public double Amount
		{
			get
			{
				return amount;
			}
			set
			{
				amount = value;
			}
		}

		/// <summary>
		/// Custom lengths below the points, one per point.
		/// </summary>
		public IList MinusValue
		{
			get
			{
				return minusValues;
			}
		}

		/// <summary>
		/// Custom lengths above the points, one per point.
		/// </summary>
		public IList PlusValue
		{
			get
			{
				return plusValues;
			}
		}

		public void SetPlusValues(object[] values)
		{
			plusValues = new ArrayList(values);
		}

		public void SetMinusValues(object[] values)
		{
			minusValues = new ArrayList(values);
		}

		/// <summary>
		/// Custom values linked to cells.
		/// </summary>
		public void SetLinked(bool value)
		{
			linked = value;
		}

		/// <summary>
		/// True for the X error bars of the series.
		/// </summary>
		internal bool IsXBar()
		{
			return series != null && series.GetXErrorBar() == this;
		}

		internal cma.LineStyle GetLine()
		{
			return line;
		}

		public btu.ILineFormat Border
		{
			get
			{
				return line;
			}
		}

		/// <summary>
		/// A custom length as a number: numbers and numeric text convert, anything else is 0.
		/// </summary>
		internal double GetNumericValue(object value)
		{
			if (value == null)
				return 0.0;
			if (value is double)
				return (double)value;
			try
			{
				return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{
				return 0.0;
			}
			catch (InvalidCastException)
			{
				return 0.0;
			}
		}

		internal double ConvertValue(object value)
		{
			return GetNumericValue(value);
		}

		/// <summary>
		/// Places one bar: from origin, minusLength pixels toward the lower values and plusLength
		/// toward the higher ones.
		/// </summary>
		internal void SetPosition(PointF origin, float minusLength, float plusLength)
		{
			positions.Add(new object[] { origin, minusLength, plusLength });
		}

		/// <summary>
		/// SetPosition.
		/// </summary>
		internal void Draw(PointF origin, float minusLength, float plusLength)
		{
			SetPosition(origin, minusLength, plusLength);
		}

		/// <summary>
		/// The bars placed since the last call, each as {origin, minus length, plus length}; the
		/// list is emptied.
		/// </summary>
		internal ArrayList TakePositions()
		{
			ArrayList result = positions;
			positions = new ArrayList();
			return result;
		}
	}
}
