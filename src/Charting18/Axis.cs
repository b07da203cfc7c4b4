/*
 * Holds the settings of one chart axis (scale bounds, units, crossing point, tick marks,
 * gridlines, labels, title and display unit) and exposes them both as public properties for the
 * chart interface and as internal getters for layout and drawing code. Setting an explicit bound,
 * unit or crossing point also changes the matching automatic or cross-type flag, so callers can
 * read the flag to tell computed values from values the user set. The Scaled getters move bounds
 * and units into logarithm space with LogBase when the axis is logarithmic, and ClampToRange keeps
 * a value inside those scaled bounds. Dispose releases the tick label style, title and display
 * unit the axis creates.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Charting18
{
	internal class Axis : IDisposable , aru.IChartAxis
	{
		private ChartModel2.ChartArea chartArea;

		private aci.AxisOrientation axisType;

		private bool axisBetweenCategories;

		private Canvas2.LineFormat axisLine;

		private Units.DateUnit baseUnitScale;

		/// <summary>
		/// Written by SetRefreshNeeded; the BaseUnitScale setter sets it to false.
		/// </summary>
		private bool refreshNeeded;

		private Categories.AxisCategoryType categoryType;

		/// <summary>
		/// Assigning CrossAt also switches crossType to Custom.
		/// </summary>
		private double crossAt;

		private mg.AxisCrossType crossType;

		private bool isLogarithmic;

		private bool isPlotOrderReversed;

		private bool isVisible;

		private Canvas2.LineFormat majorGridLines;

		private Canvas2.LineFormat minorGridLines;

		private bpl.TickMarkType majorTickMark;

		private double majorUnit;

		private Units.DateUnit majorUnitScale;

		private double maxValue;

		private bpl.TickMarkType minorTickMark;

		private double minorUnit;

		private Units.DateUnit minorUnitScale;

		private double minValue;

		private boz.TickLabelPosition tickLabelPosition;

		private bpo.LabelStyle tickLabels;

		private int tickLabelSpacing;

		private bool tickLabelSpacingAuto;

		private int tickMarkSpacing;

		private gf.ChartTitle title;

		/// <summary>
		/// Starts true, so a new axis reports an automatic minimum until MinValue is assigned.
		/// </summary>
		private bool titleShown;

		/// <summary>
		/// Cleared by the MaxValue setter; SetMaxAuto or SetMaxValueAuto can set it again.
		/// </summary>
		private bool maxAuto;

		private bool majorUnitAuto;

		private bool minorUnitAuto;

		private aox.LabelLayout displayUnit;

		/// <summary>
		/// Left null by the constructor; unlike gridLines it is not created here.
		/// </summary>
		internal ArrayList plotSeries;

		internal double plotLeft;

		internal double plotTop;

		internal double plotWidth;

		internal double plotHeight;

		private int minTickIndex;

		private int maxTickIndex;

		internal float layoutX;

		internal float layoutY;

		internal float layoutWidth;

		internal float layoutHeight;

		internal float layoutMargin;

		internal float layoutPadding;

		internal ArrayList gridLines;

		internal int labelOffset;

		internal bool isSelected;

		/// <summary>
		/// Set only when CrossType is assigned Maximum, and nothing in this class clears it.
		/// </summary>
		internal bool isCrossTypeChanged;

		internal bool isRendered;

		internal bool isDirty;

		private adv.LabelAlignment format;

		private biv.AxisOwner owner;

		private double logBase;

		private string numberFormat;

		private PointF labelOrigin;

		private PointF titleOrigin;

		private bool disposed;

		private string caption;

		/// <summary>
		/// Initialized here instead of in the constructor; only SetBaseUnitAuto changes it.
		/// </summary>
		private bool baseUnitAuto = true;

		/// <summary>
		/// A new axis of the given kind: visible, automatic scale and units, a logarithm base of
		/// 10, outside major ticks, labels next to the axis in the chart's font, and major
		/// gridlines only on value axes. Category axes lie at the bottom (secondary: top) and value
		/// axes at the left (secondary: right).
		/// </summary>
		internal Axis(ChartModel2.ChartArea area, aci.AxisOrientation type)
		{
			chartArea = area;
			axisType = type;
			isVisible = true;
			axisBetweenCategories = true;
			logBase = 10.0;
			maxAuto = true;
			titleShown = true;
			majorUnitAuto = true;
			minorUnitAuto = true;
			tickLabelSpacing = 1;
			tickLabelSpacingAuto = true;
			tickMarkSpacing = 1;
			majorTickMark = bpl.TickMarkType.Outside;
			minorTickMark = bpl.TickMarkType.None;
			tickLabelPosition = boz.TickLabelPosition.NextToAxis;
			baseUnitScale = Units.DateUnit.Days;
			majorUnitScale = Units.DateUnit.Days;
			minorUnitScale = Units.DateUnit.Days;
			// Value and secondary value axes get automatic major gridlines, while every other
			// orientation starts with none.
			bool valueAxis = type == aci.AxisOrientation.Value || type == aci.AxisOrientation.SecondaryValue;
			axisLine = new Canvas2.LineFormat(area, bjn.LineKind.Automatic);
			majorGridLines = new Canvas2.LineFormat(area, valueAxis ? bjn.LineKind.Automatic : bjn.LineKind.None);
			minorGridLines = new Canvas2.LineFormat(area, bjn.LineKind.None);
			tickLabels = new bpo.LabelStyle(this, area.Font, area.FontColor);
			title = new gf.ChartTitle(area, this);
			// The title starts with a bold copy of the chart area's font, while tick labels keep
			// the plain font and colour.
			title.GetFrameStyle().Font = new Font(area.Font, FontStyle.Bold);
			displayUnit = new aox.LabelLayout(area, this);
			gridLines = new ArrayList();
			// Any orientation not named below, including Series, gets bottom alignment and a
			// horizontal owner.
			switch (type)
			{
				case aci.AxisOrientation.Value:
					format = adv.LabelAlignment.Left;
					owner = biv.AxisOwner.Vertical;
					break;
				case aci.AxisOrientation.SecondaryValue:
					format = adv.LabelAlignment.Right;
					owner = biv.AxisOwner.Vertical;
					break;
				case aci.AxisOrientation.SecondaryCategory:
					format = adv.LabelAlignment.Top;
					owner = biv.AxisOwner.Horizontal;
					break;
				default:
					format = adv.LabelAlignment.Bottom;
					owner = biv.AxisOwner.Horizontal;
					break;
			}
		}

		internal biv.AxisOwner GetOwner()
		{
			return owner;
		}

		/// <summary>
		/// The axis text set by the chart builder (a category axis names its categories with it).
		/// </summary>
		public void SetCaption(string value)
		{
			caption = value;
		}

		internal string GetCaption()
		{
			return caption;
		}

		/// <summary>
		/// An automatic base unit is worked out from the dates; a fixed one keeps BaseUnitScale.
		/// </summary>
		public void SetBaseUnitAuto(bool value)
		{
			baseUnitAuto = value;
		}

		public bool IsBaseUnitAuto()
		{
			return baseUnitAuto;
		}

		public void SetMaxValueAuto(bool value)
		{
			SetMaxAuto(value);
		}

		public bool IsMaxValueAuto()
		{
			return IsMaxAuto();
		}

		public bool IsMinValueAuto()
		{
			return IsTitleShown();
		}

		/// <summary>
		/// The automatic minimum is kept in the title-shown flag, which MinValue clears.
		/// </summary>
		public void SetMinValueAuto(bool value)
		{
			SetTitleShown(value);
		}

		/// <summary>
		/// An axis is deleted when the chart builder hid it: nothing of it is drawn.
		/// </summary>
		public bool IsDeleted()
		{
			return !isVisible;
		}

		[SpecialName]

		internal adv.LabelAlignment GetFormat()
		{
			return format;
		}

		[SpecialName]

		internal void SetFormat(adv.LabelAlignment value)
		{
			format = value;
		}

		[SpecialName]

		internal void SetOwner(biv.AxisOwner value)
		{
			owner = value;
		}

		[SpecialName]

		internal bool HasCategoryScale()
		{
			// Only the primary Category and Series orientations count, so a SecondaryCategory axis
			// returns false here.
			return GetAxisType() == aci.AxisOrientation.Category || GetAxisType() == aci.AxisOrientation.Series;
		}

		[SpecialName]

		internal ChartModel2.ChartArea GetScaleInfo()
		{
			return chartArea;
		}

		[SpecialName]

		internal aci.AxisOrientation GetAxisType()
		{
			return axisType;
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

		[SpecialName]

		internal Canvas2.LineFormat GetAxisLine()
		{
			return axisLine;
		}

		public btu.ILineFormat AxisLine
		{
			get
			{
				return axisLine;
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
				SetRefreshNeeded(false);
			}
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

		public double CrossAt
		{
			get
			{
				return crossAt;
			}
			set
			{
				crossAt = value;
				// Any explicit crossing value makes the crossing custom, replacing an earlier
				// Automatic or Maximum setting.
				crossType = mg.AxisCrossType.Custom;
			}
		}

		public mg.AxisCrossType CrossType
		{
			get
			{
				return crossType;
			}
			set
			{
				crossType = value;
				// Only Maximum raises isCrossTypeChanged; switching to another type leaves the
				// flag as it was.
				if (value == mg.AxisCrossType.Maximum)
				isCrossTypeChanged = true;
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
				// Bases outside 2 to 1000, inclusive, throw ArgumentException and leave logBase
				// unchanged.
				if (value >= 2.0 && value <= 1000.0)
				{
					if (cok.MathHelper.GetDecimals(value) > 1)
					{
						// When the helper reports more than one decimal, the value is rounded to
						// two places and its last printed character is dropped, for example 3.456
						// rounds to 3.46, prints as "3.46" and is stored as 3.4.
						double so = Math.Round(value, 2);
						logBase = Convert.ToDouble(so.ToString().Substring(0, so.ToString().Length - 1));
					}
					else
					logBase = value;
				}
				else
				throw new ArgumentException(Config2.FeatureFlags.atbh(242608));
			}
		}

		internal double ToLogScale(double value)
		{
			// Math.Log gives 3 for 1000 in base 10; zero gives negative infinity and negative
			// values give NaN.
			return Math.Log(value, LogBase);
		}

		internal double FromLogScale(double value)
		{
			// Inverse of ToLogScale: with base 10, an input of 3 returns 1000.
			return Math.Pow(LogBase, value);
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

		[SpecialName]

		public bool IsRefreshNeeded()
		{
			return refreshNeeded;
		}

		[SpecialName]

		public void SetRefreshNeeded(bool value)
		{
			refreshNeeded = value;
		}

		[SpecialName]

		internal Canvas2.LineFormat GetMajorGridLines()
		{
			return majorGridLines;
		}

		public btu.ILineFormat MajorGridLines
		{
			get
			{
				return majorGridLines;
			}
		}

		[SpecialName]

		internal Canvas2.LineFormat GetMinorGridLines()
		{
			return minorGridLines;
		}

		public btu.ILineFormat MinorGridLines
		{
			get
			{
				return minorGridLines;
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

		public double MajorUnit
		{
			get
			{
				return majorUnit;
			}
			set
			{
				// Zero or negative units are ignored without an error, and the automatic flag
				// stays as it was.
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

		public double MinorUnit
		{
			get
			{
				return minorUnit;
			}
			set
			{
				// Unlike MajorUnit, any value is accepted, including zero or negative, and always
				// clears the automatic flag.
				minorUnit = value;
				SetMinorUnitAuto(false);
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

		public double MinValue
		{
			get
			{
				return minValue;
			}
			set
			{
				minValue = value;
				// Clearing this flag is how the axis records that the minimum is no longer
				// automatic.
				SetTitleShown(false);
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

		[SpecialName]

		internal bpo.LabelStyle GetTickLabels()
		{
			return tickLabels;
		}

		public cea.ITickLabels TickLabels
		{
			get
			{
				return tickLabels;
			}
		}

		public int TickLabelSpacing
		{
			get
			{
				return tickLabelSpacing;
			}
			set
			{
				// Values below 1 are ignored; the spacing auto flag is separate and is not cleared
				// here.
				if (value > 0)
				tickLabelSpacing = value;
			}
		}

		[SpecialName]

		public bool IsTickLabelSpacingAuto()
		{
			return tickLabelSpacingAuto;
		}

		[SpecialName]

		public void SetTickLabelSpacingAuto(bool value)
		{
			tickLabelSpacingAuto = value;
		}

		public int TickMarkSpacing
		{
			get
			{
				return tickMarkSpacing;
			}
			set
			{
				// Values below 1 are ignored, keeping the previous spacing.
				if (value > 0)
				tickMarkSpacing = value;
			}
		}

		[SpecialName]

		internal gf.ChartTitle GetTitle()
		{
			return title;
		}

		public bzs.IChartTitle Title
		{
			get
			{
				return title;
			}
		}

		[SpecialName]

		public bool IsTitleShown()
		{
			return titleShown;
		}

		[SpecialName]

		public void SetTitleShown(bool value)
		{
			titleShown = value;
		}

		[SpecialName]

		public bool IsMaxAuto()
		{
			return maxAuto;
		}

		[SpecialName]

		public void SetMaxAuto(bool value)
		{
			maxAuto = value;
		}

		[SpecialName]

		public bool IsMajorUnitAuto()
		{
			return majorUnitAuto;
		}

		[SpecialName]

		public void SetMajorUnitAuto(bool value)
		{
			majorUnitAuto = value;
		}

		[SpecialName]

		public bool IsMinorUnitAuto()
		{
			return minorUnitAuto;
		}

		[SpecialName]

		public void SetMinorUnitAuto(bool value)
		{
			minorUnitAuto = value;
		}

		[SpecialName]

		internal aox.LabelLayout GetDisplayUnit()
		{
			return displayUnit;
		}

		public byh.IDisplayUnit DisplayUnit
		{
			get
			{
				return displayUnit;
			}
		}

		[SpecialName]

		public string GetNumberFormat()
		{
			return numberFormat;
		}

		[SpecialName]

		public void SetNumberFormat(string value)
		{
			numberFormat = value;
		}

		[SpecialName]

		internal double GetScaledMax()
		{
			// On a logarithmic axis with base 10, a MaxValue of 1000 returns 3; otherwise the
			// stored value comes back as is.
			if (IsLogarithmic)
			return ToLogScale(MaxValue);
			return MaxValue;
		}

		[SpecialName]

		internal double GetScaledMin()
		{
			if (IsLogarithmic)
			return ToLogScale(MinValue);
			return MinValue;
		}

		[SpecialName]

		internal double GetScaledCrossAt()
		{
			if (IsLogarithmic)
			return ToLogScale(CrossAt);
			return CrossAt;
		}

		[SpecialName]

		internal double GetScaledMajorUnit()
		{
			// Units are converted with the same logarithm as the bounds, so a MajorUnit of 10 in
			// base 10 returns 1.
			if (IsLogarithmic)
			return ToLogScale(MajorUnit);
			return MajorUnit;
		}

		[SpecialName]

		internal double GetScaledMinorUnit()
		{
			if (IsLogarithmic)
			return ToLogScale(MinorUnit);
			return MinorUnit;
		}

		internal double ClampToRange(double value)
		{
			// Both limits are read in scaled space, so the value must already be scaled. With min
			// 0 and max 100, 150 returns 100; if min exceeds max, the minimum check runs last and
			// wins.
			if (value > GetScaledMax())
			value = GetScaledMax();
			if (value < GetScaledMin())
			value = GetScaledMin();
			return value;
		}

		[SpecialName]

		internal int GetMinTickIndex()
		{
			return minTickIndex;
		}

		[SpecialName]

		internal void SetMinTickIndex(int value)
		{
			minTickIndex = value;
		}

		[SpecialName]

		internal int GetMaxTickIndex()
		{
			return maxTickIndex;
		}

		[SpecialName]

		internal void SetMaxTickIndex(int value)
		{
			maxTickIndex = value;
		}

		[SpecialName]

		internal void SetLabelOrigin(PointF value)
		{
			labelOrigin = value;
		}

		[SpecialName]

		internal void SetTitleOrigin(PointF value)
		{
			titleOrigin = value;
		}

		~Axis()
		{
			// Called from the finalizer with false, so only the disposed flag is set and owned
			// objects are left alone.
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			// Suppressing finalization after the full release keeps the finalizer from running
			// Dispose(false) again.
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag makes repeated calls do nothing.
			if (!disposed)
			{
				if (disposing)
				{
					// Each owned object is null-checked before release; the line formats for the
					// axis and gridlines are not disposed here.
					if (tickLabels != null)
					tickLabels.Dispose();
					if (title != null)
					title.Dispose();
					if (displayUnit != null)
					displayUnit.Dispose();
				}
				disposed = true;
			}
		}
	}
}
