using System;
using System.Collections;
using System.Drawing;

namespace bgq
{
	/// <summary>
	/// One axis of a legacy chart area (the counterpart of Charting18.Axis for l.ChartArea): its
	/// scale, ticks, lines, labels and title, and the layout values the renderers work out for it.
	/// Limits, cross point and units are kept in data units; method_12 to method_16 give them in
	/// log units when IsLogarithmic is set.
	/// </summary>
	internal class Axis : aru.IChartAxis, IDisposable
	{
		private l.ChartArea chartArea;

		private aci.AxisOrientation axisType;

		private bool axisBetweenCategories = true;

		private cma.LineStyle axisLine;

		private cma.LineStyle majorGridLines;

		private cma.LineStyle minorGridLines;

		private ckl.LabelStyle tickLabels;

		private api.TextCell title;

		private cob.ChartTextItem displayUnit;

		private Units.DateUnit baseUnitScale;

		private Units.DateUnit majorUnitScale;

		private Units.DateUnit minorUnitScale;

		private Categories.AxisCategoryType categoryType;

		private double crossAt;

		private mg.AxisCrossType crossType;

		private bool isLogarithmic;

		private double logBase = 10.0;

		private bool isPlotOrderReversed;

		private bool isVisible = true;

		private bpl.TickMarkType majorTickMark = bpl.TickMarkType.Outside;

		private bpl.TickMarkType minorTickMark = bpl.TickMarkType.None;

		private double majorUnit = 1.0;

		private double minorUnit = 0.2;

		private double maxValue;

		private double minValue;

		private boz.TickLabelPosition tickLabelPosition = boz.TickLabelPosition.NextToAxis;

		private int tickLabelSpacing = 1;

		private int tickMarkSpacing = 1;

		private bool tickLabelSpacingAuto = true;

		private bool baseUnitAuto = true;

		private bool minAuto = true;

		private bool maxAuto = true;

		private bool majorUnitAuto = true;

		private bool minorUnitAuto = true;

		private adv.LabelAlignment format;

		private biv.AxisOwner owner;

		private int majorTickLength;

		private int minorTickLength;

		private PointF labelOrigin;

		private PointF titleOrigin;

		private bool disposed;

		/// <summary>
		/// Tick values of the axis as last laid out.
		/// </summary>
		internal ArrayList yni;

		/// <summary>
		/// Saved scale (maximum, minimum, major and minor unit) of the last layout.
		/// </summary>
		internal double ynj;

		internal double ynk;

		internal double ynl;

		internal double ynm;

		/// <summary>
		/// Width and height of the widest tick label.
		/// </summary>
		internal float ynp;

		internal float ynq;

		/// <summary>
		/// Height and width of one label cell.
		/// </summary>
		internal float ynr;

		internal float yns;

		/// <summary>
		/// Overhang of the first and the last label past the ends of the axis.
		/// </summary>
		internal float ynt;

		internal float ynu;

		/// <summary>
		/// Tick values (or category labels) of the axis.
		/// </summary>
		internal ArrayList ynv = new ArrayList();

		/// <summary>
		/// Side the labels are drawn on: 0 none, 1 low side, 2 high side, 3 next to the crossing.
		/// </summary>
		internal int ynw;

		/// <summary>
		/// True when the axis is laid out on the near side of the plot.
		/// </summary>
		internal bool ynx;

		/// <summary>
		/// True when the other axis crosses this one at its maximum, which turns the ticks around.
		/// </summary>
		internal bool yny;

		/// <summary>
		/// True when the category count is taken from MaxValue.
		/// </summary>
		internal bool yob;

		/// <summary>
		/// True when a secondary category axis reuses the primary scale.
		/// </summary>
		internal bool yoc;

		internal Axis(l.ChartArea area, aci.AxisOrientation type)
		{
			chartArea = area;
			axisType = type;
			axisLine = new cma.LineStyle(area);
			majorGridLines = new cma.LineStyle(area);
			majorGridLines.Formatting = cit.TextFormatting2.None;
			minorGridLines = new cma.LineStyle(area);
			minorGridLines.Formatting = cit.TextFormatting2.None;
			tickLabels = new ckl.LabelStyle(this, area.Font, area.FontColor);
			title = new api.TextCell(area, this);
			displayUnit = new cob.ChartTextItem(area, this);
		}

		internal adv.LabelAlignment GetFormat()
		{
			return format;
		}

		internal void SetFormat(adv.LabelAlignment value)
		{
			format = value;
		}

		/// <summary>
		/// True for category and series axes.
		/// </summary>
		internal bool HasCategoryScale()
		{
			return axisType == aci.AxisOrientation.Category || axisType == aci.AxisOrientation.Series;
		}

		internal bool IsCategory
		{
			get
			{
				return HasCategoryScale();
			}
		}

		internal aci.AxisOrientation GetAxisType()
		{
			return axisType;
		}

		internal void SetOwner(biv.AxisOwner value)
		{
			owner = value;
		}

		internal cma.LineStyle GetAxisLine()
		{
			return axisLine;
		}

		internal cma.LineStyle GetMajorGridLines()
		{
			return majorGridLines;
		}

		internal cma.LineStyle GetMinorGridLines()
		{
			return minorGridLines;
		}

		internal ckl.LabelStyle TickLabels
		{
			get
			{
				return tickLabels;
			}
		}

		cea.ITickLabels aru.IChartAxis.TickLabels
		{
			get
			{
				return tickLabels;
			}
		}

		public btu.ILineFormat AxisLine
		{
			get
			{
				return axisLine;
			}
		}

		public btu.ILineFormat MajorGridLines
		{
			get
			{
				return majorGridLines;
			}
		}

		public btu.ILineFormat MinorGridLines
		{
			get
			{
				return minorGridLines;
			}
		}

		public bzs.IChartTitle Title
		{
			get
			{
				return title;
			}
		}

		public void SetCaption(string value)
		{
			title.Text = value;
		}

		public byh.IDisplayUnit DisplayUnit
		{
			get
			{
				return displayUnit;
			}
		}

		/// <summary>
		/// A deleted axis is one that is not shown.
		/// </summary>
		public bool IsDeleted()
		{
			return !isVisible;
		}

		internal api.TextCell GetTitle()
		{
			return title;
		}

		/// <summary>
		/// Category values of the axis, one per category.
		/// </summary>
		internal IList CategoryValues
		{
			get
			{
				return ynv;
			}
		}

		public bool AxisBetweenCategories
		{
			get
			{
				return axisBetweenCategories;
			}
			set
			{
				axisBetweenCategories = value;
			}
		}

		public Units.DateUnit BaseUnitScale
		{
			get
			{
				return baseUnitScale;
			}
			set
			{
				baseUnitScale = value;
				baseUnitAuto = false;
			}
		}

		public void SetBaseUnitAuto(bool value)
		{
			baseUnitAuto = value;
		}

		public Categories.AxisCategoryType CategoryType
		{
			get
			{
				return categoryType;
			}
			set
			{
				categoryType = value;
			}
		}

		/// <summary>
		/// Setting a cross point also sets the cross type to Custom.
		/// </summary>
		public double CrossAt
		{
			get
			{
				return crossAt;
			}
			set
			{
				crossAt = value;
				crossType = mg.AxisCrossType.Custom;
			}
		}

		/// <summary>
		/// Crossing at the maximum sets yny, which turns the tick marks of this axis around.
		/// </summary>
		public mg.AxisCrossType CrossType
		{
			get
			{
				return crossType;
			}
			set
			{
				crossType = value;
				if (value == mg.AxisCrossType.Maximum)
					yny = true;
			}
		}

		public bool IsLogarithmic
		{
			get
			{
				return isLogarithmic;
			}
			set
			{
				isLogarithmic = value;
			}
		}

		public double LogBase
		{
			get
			{
				return logBase;
			}
			set
			{
				if (value >= 2.0 && value <= 1000.0)
					logBase = value;
			}
		}

		public bool IsPlotOrderReversed
		{
			get
			{
				return isPlotOrderReversed;
			}
			set
			{
				isPlotOrderReversed = value;
			}
		}

		public bool IsVisible
		{
			get
			{
				return isVisible;
			}
			set
			{
				isVisible = value;
			}
		}

		public bpl.TickMarkType MajorTickMark
		{
			get
			{
				return majorTickMark;
			}
			set
			{
				majorTickMark = value;
			}
		}

		public bpl.TickMarkType MinorTickMark
		{
			get
			{
				return minorTickMark;
			}
			set
			{
				minorTickMark = value;
			}
		}

		/// <summary>
		/// A unit of zero or less is ignored; any other turns the automatic major unit off.
		/// </summary>
		public double MajorUnit
		{
			get
			{
				return majorUnit;
			}
			set
			{
				if (value > 0.0)
				{
					majorUnit = value;
					majorUnitAuto = false;
				}
			}
		}

		public Units.DateUnit MajorUnitScale
		{
			get
			{
				return majorUnitScale;
			}
			set
			{
				majorUnitScale = value;
			}
		}

		public double MinorUnit
		{
			get
			{
				return minorUnit;
			}
			set
			{
				minorUnit = value;
				minorUnitAuto = false;
			}
		}

		public Units.DateUnit MinorUnitScale
		{
			get
			{
				return minorUnitScale;
			}
			set
			{
				minorUnitScale = value;
			}
		}

		/// <summary>
		/// An explicit maximum turns the automatic maximum off.
		/// </summary>
		public double MaxValue
		{
			get
			{
				return maxValue;
			}
			set
			{
				maxValue = value;
				maxAuto = false;
			}
		}

		/// <summary>
		/// An explicit minimum turns the automatic minimum off.
		/// </summary>
		public double MinValue
		{
			get
			{
				return minValue;
			}
			set
			{
				minValue = value;
				minAuto = false;
			}
		}

		public boz.TickLabelPosition TickLabelPosition
		{
			get
			{
				return tickLabelPosition;
			}
			set
			{
				tickLabelPosition = value;
			}
		}

		/// <summary>
		/// Values of zero or less are ignored.
		/// </summary>
		public int TickLabelSpacing
		{
			get
			{
				return tickLabelSpacing;
			}
			set
			{
				if (value > 0)
					tickLabelSpacing = value;
			}
		}

		/// <summary>
		/// Values of zero or less are ignored.
		/// </summary>
		public int TickMarkSpacing
		{
			get
			{
				return tickMarkSpacing;
			}
			set
			{
				if (value > 0)
					tickMarkSpacing = value;
			}
		}

		/// <summary>
		/// True while the tick label spacing is chosen automatically.
		/// </summary>
		internal bool imethod_0()
		{
			return tickLabelSpacingAuto;
		}

		internal bool IsTickLabelSpacingAuto()
		{
			return tickLabelSpacingAuto;
		}

		internal void imethod_2(bool value)
		{
			tickLabelSpacingAuto = value;
		}

		public void SetTickLabelSpacingAuto(bool value)
		{
			tickLabelSpacingAuto = value;
		}

		/// <summary>
		/// True while the minimum is automatic.
		/// </summary>
		internal bool imethod_3()
		{
			return minAuto;
		}

		internal void imethod_4(bool value)
		{
			minAuto = value;
		}

		public void SetMinValueAuto(bool value)
		{
			minAuto = value;
		}

		/// <summary>
		/// True while the maximum is automatic.
		/// </summary>
		internal bool imethod_5()
		{
			return maxAuto;
		}

		internal void imethod_6(bool value)
		{
			maxAuto = value;
		}

		public void SetMaxValueAuto(bool value)
		{
			maxAuto = value;
		}

		/// <summary>
		/// True while the major unit is automatic.
		/// </summary>
		internal bool imethod_7()
		{
			return majorUnitAuto;
		}

		internal void imethod_8(bool value)
		{
			majorUnitAuto = value;
		}

		public void SetMajorUnitAuto(bool value)
		{
			majorUnitAuto = value;
		}

		/// <summary>
		/// True while the minor unit is automatic.
		/// </summary>
		internal bool imethod_9()
		{
			return minorUnitAuto;
		}

		internal void imethod_10(bool value)
		{
			minorUnitAuto = value;
		}

		public void SetMinorUnitAuto(bool value)
		{
			minorUnitAuto = value;
		}

		private double ToLogScale(double value)
		{
			return Math.Log(value, logBase);
		}

		/// <summary>
		/// Maximum in scaled (log when logarithmic) units.
		/// </summary>
		internal double GetScaledMax()
		{
			return isLogarithmic ? ToLogScale(maxValue) : maxValue;
		}

		/// <summary>
		/// Minimum in scaled units.
		/// </summary>
		internal double GetScaledMin()
		{
			return isLogarithmic ? ToLogScale(minValue) : minValue;
		}

		/// <summary>
		/// Cross point in scaled units.
		/// </summary>
		internal double GetScaledCrossAt()
		{
			return isLogarithmic ? ToLogScale(crossAt) : crossAt;
		}

		/// <summary>
		/// Major unit in scaled units: with base 10 a unit of 10 is one decade.
		/// </summary>
		internal double GetScaledMajorUnit()
		{
			return isLogarithmic ? ToLogScale(majorUnit) : majorUnit;
		}

		/// <summary>
		/// Minor unit in scaled units.
		/// </summary>
		internal double GetScaledMinorUnit()
		{
			return isLogarithmic ? ToLogScale(minorUnit) : minorUnit;
		}

		/// <summary>
		/// The value cut to the axis limits; the maximum is checked first.
		/// </summary>
		internal double TransformValue(double value)
		{
			if (value > maxValue)
				value = maxValue;
			if (value < minValue)
				value = minValue;
			return value;
		}

		/// <summary>
		/// Length of the major tick marks in pixels.
		/// </summary>
		internal int GetMajorTickLength()
		{
			return majorTickLength;
		}

		internal void SetMajorTickLength(int value)
		{
			majorTickLength = value;
		}

		/// <summary>
		/// Length of the minor tick marks in pixels.
		/// </summary>
		internal int GetMinorTickLength()
		{
			return minorTickLength;
		}

		internal void SetMinorTickLength(int value)
		{
			minorTickLength = value;
		}

		internal void SetLabelOrigin(PointF value)
		{
			labelOrigin = value;
		}

		internal void SetTitleOrigin(PointF value)
		{
			titleOrigin = value;
		}

		// The renderers that use readable names call these; each gives what the member named in
		// its comment gives.

		/// <summary>
		/// GetChartArea.
		/// </summary>
		internal l.ChartArea GetChartArea()
		{
			return chartArea;
		}

		/// <summary>
		/// method_9.
		/// </summary>
		internal ckl.LabelStyle GetTickLabelStyle()
		{
			return tickLabels;
		}

		/// <summary>
		/// method_11.
		/// </summary>
		internal cob.ChartTextItem GetDisplayUnit()
		{
			return displayUnit;
		}

		/// <summary>
		/// Width of the axis line in whole pixels, which bars and lines are clipped against.
		/// </summary>
		internal int GetClipMode()
		{
			return (int)axisLine.Settings.Width;
		}

		internal IList TickValues
		{
			get
			{
				return ynv;
			}
		}

		public bool IsMajorUnitAuto()
		{
			return majorUnitAuto;
		}

		public bool IsMinorUnitAuto()
		{
			return minorUnitAuto;
		}

		public bool IsMaxValueAuto()
		{
			return maxAuto;
		}

		public bool IsMinValueAuto()
		{
			return minAuto;
		}

		public bool IsBaseUnitAuto()
		{
			return baseUnitAuto;
		}

		/// <summary>
		/// True when the maximum is set by hand.
		/// </summary>
		internal bool IsMaximumFixed
		{
			get
			{
				return !maxAuto;
			}
		}

		/// <summary>
		/// The maximum set by hand (meaningful while IsMaxValueAuto is false).
		/// </summary>
		internal double GetFixedMaxValue()
		{
			return maxValue;
		}

		internal double GetFixedMinValue()
		{
			return minValue;
		}

		/// <summary>
		/// The axis group of the axis: secondary for the secondary category and value axes.
		/// </summary>
		internal AxisRoles.AxisGroup GetAxisGroup()
		{
			if (axisType == aci.AxisOrientation.SecondaryCategory || axisType == aci.AxisOrientation.SecondaryValue)
				return AxisRoles.AxisGroup.Secondary;
			return AxisRoles.AxisGroup.Primary;
		}

		~Axis()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					title.GetFrameFill().Dispose();
					displayUnit.GetFrame().Dispose();
				}
				disposed = true;
			}
		}
	}
}
