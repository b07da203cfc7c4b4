using System;
using System.Drawing;

namespace ccs
{
	/// <summary>
	/// A trendline of a legacy chart series: its kind and fitting options, the coefficients and R²
	/// of the last fit, its line, and the label that shows the equation.
	/// </summary>
	internal class ErrorBar : bob.IItem
	{
		private l.ChartArea area;

		private Collections.ItemCollection owner;

		private bjp.TrendlineType type = bjp.TrendlineType.Linear;

		private string name;

		private bool nameAuto = true;

		private int order = 2;

		private int period = 2;

		private double forward;

		private double backward;

		private double intercept;

		private bool interceptSet;

		private bool displayEquation;

		private bool displayRSquared;

		private double[] coefficients;

		private double rSquared;

		private int seriesIndex;

		private cma.LineStyle line;

		private bxy.BarFill labelFrame;

		private Charting14.DataLabel dataLabel;

		private api.TextCell label;

		private PointF labelAnchor;

		internal ErrorBar(l.ChartArea area, Collections.ItemCollection owner)
		{
			this.area = area;
			this.owner = owner;
			line = new cma.LineStyle(area);
			labelFrame = new bxy.BarFill(area, this);
			dataLabel = new Charting14.DataLabel(labelFrame);
			label = new api.TextCell(labelFrame);
		}

		internal l.ChartArea GetChartArea()
		{
			return area;
		}

		/// <summary>
		/// The trendline collection of the series.
		/// </summary>
		internal Collections.ItemCollection GetOwner()
		{
			return owner;
		}

		public bjp.TrendlineType Type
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

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public bool IsNameAuto
		{
			get
			{
				return nameAuto;
			}
			set
			{
				nameAuto = value;
			}
		}

		/// <summary>
		/// Degree of a polynomial trendline.
		/// </summary>
		public int Order
		{
			get
			{
				return order;
			}
			set
			{
				order = value;
			}
		}

		/// <summary>
		/// Number of points a moving average takes.
		/// </summary>
		public int Period
		{
			get
			{
				return period;
			}
			set
			{
				period = value;
			}
		}

		public double Forward
		{
			get
			{
				return forward;
			}
			set
			{
				forward = value;
			}
		}

		public double Backward
		{
			get
			{
				return backward;
			}
			set
			{
				backward = value;
			}
		}

		/// <summary>
		/// Setting the intercept makes the fit pass through it.
		/// </summary>
		public double Intercept
		{
			get
			{
				return intercept;
			}
			set
			{
				intercept = value;
				interceptSet = true;
			}
		}

		internal bool IsInterceptSet()
		{
			return interceptSet;
		}

		public bool DisplayEquation
		{
			get
			{
				return displayEquation;
			}
			set
			{
				displayEquation = value;
			}
		}

		public bool DisplayRSquared
		{
			get
			{
				return displayRSquared;
			}
			set
			{
				displayRSquared = value;
			}
		}

		internal double[] GetCoefficients()
		{
			return coefficients;
		}

		internal void SetCoefficients(double[] value)
		{
			coefficients = value;
		}

		internal double GetRSquared()
		{
			return rSquared;
		}

		internal void SetRSquared(double value)
		{
			rSquared = value;
		}

		/// <summary>
		/// Index of the series the trendline belongs to; trendlines sort by it first.
		/// </summary>
		internal int GetSeriesIndex()
		{
			return seriesIndex;
		}

		public void SetSeriesIndex(int value)
		{
			seriesIndex = value;
		}

		/// <summary>
		/// Position of the trendline among those of its series.
		/// </summary>
		internal int GetIndex()
		{
			return owner == null ? 0 : owner.GetItems().IndexOf(this);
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

		internal Charting14.DataLabel GetDataLabel()
		{
			return dataLabel;
		}

		public ael.IDataLabel DataLabels
		{
			get
			{
				return dataLabel;
			}
		}

		/// <summary>
		/// The equation label's text box.
		/// </summary>
		internal api.TextCell GetEquationLabel()
		{
			return label;
		}

		/// <summary>
		/// Point the equation label is placed from.
		/// </summary>
		internal PointF LabelAnchor
		{
			get
			{
				return labelAnchor;
			}
			set
			{
				labelAnchor = value;
			}
		}
	}
}
