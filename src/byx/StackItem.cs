using System;
using System.Drawing;

namespace byx
{
	/// <summary>
	/// A trendline of a series of the modern chart canvas: its type and fit settings (order,
	/// period, forecasts, a fixed intercept), its line and label, and what the last fit gave (the
	/// coefficients and R squared). LabelAnchor is the point the equation label is anchored at.
	/// </summary>
	internal class StackItem : bob.IItem, IDisposable
	{
		private ChartModel2.ChartArea area;

		private SeriesModel.TrendlineCollection owner;

		private bjp.TrendlineType type = bjp.TrendlineType.Linear;

		private string name;

		private bool isNameAuto = true;

		private int order = 2;

		private int period = 2;

		private double forward;

		private double backward;

		private double intercept;

		private bool interceptSet;

		private bool displayEquation;

		private bool displayRSquared;

		private int seriesIndex;

		private double[] coefficients;

		private double rSquared;

		private Canvas2.LineFormat line;

		private Charting.DataLabels.DataLabel dataLabel;

		/// <summary>
		/// Where the equation label is anchored: the end of the drawn line.
		/// </summary>
		internal PointF LabelAnchor;

		internal StackItem(ChartModel2.ChartArea area, SeriesModel.TrendlineCollection owner)
		{
			this.area = area;
			this.owner = owner;
			line = new Canvas2.LineFormat(area, bjn.LineKind.Automatic);
			dataLabel = new Charting.DataLabels.DataLabel(new nf.BarFillStyle(area, this));
		}

		/// <summary>
		/// The trendlines of the series this one belongs to.
		/// </summary>
		internal SeriesModel.TrendlineCollection GetOwner()
		{
			return owner;
		}

		internal Canvas2.LineFormat GetLine()
		{
			return line;
		}

		public btu.ILineFormat Border
		{
			get { return line; }
		}

		internal Charting.DataLabels.DataLabel GetDataLabel()
		{
			return dataLabel;
		}

		public ael.IDataLabel DataLabels
		{
			get { return dataLabel; }
		}

		internal bjp.TrendlineType Type
		{
			get { return type; }
			set { type = value; }
		}

		public bool IsNameAuto
		{
			get { return isNameAuto; }
			set { isNameAuto = value; }
		}

		/// <summary>
		/// The name set for the trendline, or the type with the series name while it is automatic.
		/// </summary>
		public string Name
		{
			get
			{
				if (!isNameAuto && name != null)
					return name;
				string seriesName = owner == null || owner.GetSeries() == null ? null : owner.GetSeries().Name;
				return seriesName == null ? type.ToString() : type.ToString() + " (" + seriesName + ")";
			}
			set
			{
				name = value;
				isNameAuto = false;
			}
		}

		/// <summary>
		/// Order of a polynomial trendline (2 to 6).
		/// </summary>
		public int Order
		{
			get { return order; }
			set { order = value; }
		}

		/// <summary>
		/// Number of points a moving average takes.
		/// </summary>
		public int Period
		{
			get { return period; }
			set { period = value; }
		}

		/// <summary>
		/// How far the trendline is extended past the last X value.
		/// </summary>
		public double Forward
		{
			get { return forward; }
			set { forward = value; }
		}

		/// <summary>
		/// How far the trendline is extended before the first X value.
		/// </summary>
		public double Backward
		{
			get { return backward; }
			set { backward = value; }
		}

		/// <summary>
		/// The value the trendline crosses the value axis at; setting it fixes the intercept of the
		/// fit.
		/// </summary>
		public double Intercept
		{
			get { return intercept; }
			set
			{
				intercept = value;
				interceptSet = true;
			}
		}

		/// <summary>
		/// True when the fit uses the fixed Intercept.
		/// </summary>
		internal bool IsInterceptSet()
		{
			return interceptSet;
		}

		public bool DisplayEquation
		{
			get { return displayEquation; }
			set { displayEquation = value; }
		}

		public bool DisplayRSquared
		{
			get { return displayRSquared; }
			set { displayRSquared = value; }
		}

		public void SetSeriesIndex(int value)
		{
			seriesIndex = value;
		}

		/// <summary>
		/// Index of the series the trendline was read with; it orders the legend entries.
		/// </summary>
		internal int GetSeriesIndex()
		{
			return seriesIndex;
		}

		/// <summary>
		/// Coefficients of the last fit, null before one.
		/// </summary>
		internal double[] GetCoefficients()
		{
			return coefficients;
		}

		internal void SetCoefficients(double[] value)
		{
			coefficients = value;
		}

		/// <summary>
		/// R squared of the last fit.
		/// </summary>
		internal double GetRSquared()
		{
			return rSquared;
		}

		internal void SetRSquared(double value)
		{
			rSquared = value;
		}

		public void Dispose()
		{
			dataLabel.Dispose();
		}
	}
}
