using System;
using System.Collections;

namespace SeriesModel
{
	/// <summary>
	/// A series of the modern chart canvas: its points, type (and the base type its chart group
	/// is drawn as), name, axis group, the formats of its line, area, marker and data labels, its
	/// error bars and trendlines, the lines and bars drawn between points, and the settings of
	/// its chart group (gaps, overlap, pie angles and splits, bubble scaling). The type tests
	/// (method_26 to method_38) group the chart types the renderers treat alike.
	/// </summary>
	internal class Series2 : bwa.Series2, IDisposable
	{
		private ChartModel2.ChartArea chartArea;

		private SeriesList.SeriesCollection owner;

		private Stacking.ChartType type;

		private Stacking.ChartType baseType;

		private string name;

		private int index;

		private int sortIndex;

		private int plotOrder;

		private int formatIndex = -1;

		private AxisRoles.AxisGroup axisGroup = AxisRoles.AxisGroup.Primary;

		private PointStore.DataPointCollection points;

		private DataPoints2.DataPoint otherPoint;

		private TrendlineCollection trendlines;

		private Canvas2.LineFormat line;

		private Shading2.AreaFill area;

		private Charting.Markers.MarkerFormat marker;

		private Charting.DataLabels.DataLabel dataLabel;

		private ErrorBars.ErrorBar yErrorBar;

		private ErrorBars.ErrorBar xErrorBar;

		private Canvas2.LineFormat dropLines;

		private Canvas2.LineFormat highLowLines;

		private Canvas2.LineFormat seriesLines;

		private Canvas2.LineFormat leaderLines;

		private nf.BarFillStyle upBars;

		private nf.BarFillStyle downBars;

		private bool hasDropLines;

		private bool hasHighLowLines;

		private bool hasSeriesLines;

		private bool hasUpDownBars;

		private bool hasLeaderLines;

		private bool smooth;

		private bool isColorVaried;

		private bool autoVaryColors;

		private bool plotOnSecondAxis;

		private bool shadowed;

		private bool visible = true;

		private int gapWidth = 150;

		private int overlap;

		private int firstSliceAngle;

		private int doughnutHoleSize = 50;

		private int secondPlotSize = 75;

		private double explosion;

		private bgf.DashStyleNative splitType = bgf.DashStyleNative.Default;

		private double splitValue;

		private jv.BarShapeKind barShape = jv.BarShapeKind.Box;

		private int bubbleScale = 100;

		private bool showNegativeBubbles;

		private ed.BubbleSizeMode sizeRepresents = ed.BubbleSizeMode.Area;

		private bool disposed;

		internal Series2(ChartModel2.ChartArea area, SeriesList.SeriesCollection owner, Stacking.ChartType type)
		{
			chartArea = area;
			this.owner = owner;
			this.type = type;
			baseType = type;
			points = new PointStore.DataPointCollection(area, this);
			otherPoint = new DataPoints2.DataPoint(area, 0.0);
			trendlines = new TrendlineCollection(area, this);
			line = new Canvas2.LineFormat(area, bjn.LineKind.Automatic);
			this.area = new Shading2.AreaFill(area, this, crb.FillKind.Automatic);
			marker = new Charting.Markers.MarkerFormat(area, this);
			dataLabel = new Charting.DataLabels.DataLabel(new nf.BarFillStyle(area, this));
			yErrorBar = new ErrorBars.ErrorBar(area, this, false);
			xErrorBar = new ErrorBars.ErrorBar(area, this, true);
			dropLines = new Canvas2.LineFormat(area, bjn.LineKind.Automatic);
			highLowLines = new Canvas2.LineFormat(area, bjn.LineKind.Automatic);
			seriesLines = new Canvas2.LineFormat(area, bjn.LineKind.Automatic);
			leaderLines = new Canvas2.LineFormat(area, bjn.LineKind.Automatic);
			upBars = new nf.BarFillStyle(area, this);
			downBars = new nf.BarFillStyle(area, this);
		}

		internal ChartModel2.ChartArea GetChartArea()
		{
			return chartArea;
		}

		internal void SetChartArea(ChartModel2.ChartArea value)
		{
			chartArea = value;
		}

		/// <summary>
		/// The collection the series was created in.
		/// </summary>
		internal SeriesList.SeriesCollection GetOwner()
		{
			return owner;
		}

		internal void SetOwner(SeriesList.SeriesCollection value)
		{
			owner = value;
		}

		/// <summary>
		/// Position of the series in its collection, -1 outside one.
		/// </summary>
		internal int GetIndexInCollection()
		{
			if (owner == null)
				return -1;
			return owner.GetInnerList().IndexOf(this);
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// The series name as a depth-axis label.
		/// </summary>
		internal object GetSeriesAxisLabel()
		{
			return name;
		}

		public Stacking.ChartType Type
		{
			get { return type; }
			set { type = value; }
		}

		internal Stacking.ChartType GetChartType()
		{
			return type;
		}

		/// <summary>
		/// The type the chart group of the series is drawn as: a 3-D or shaped variant takes the
		/// plain type of its family.
		/// </summary>
		internal void SetBaseType(Stacking.ChartType value)
		{
			baseType = value;
		}

		internal bool IsChartType(params Stacking.ChartType[] types)
		{
			return Array.IndexOf(types, type) >= 0;
		}

		internal bool IsBaseChartType(params Stacking.ChartType[] types)
		{
			return Array.IndexOf(types, baseType) >= 0;
		}

		/// <summary>
		/// True when the type or the base type is one of the types.
		/// </summary>
		internal bool IsChartOrBaseChartType(params Stacking.ChartType[] types)
		{
			return IsChartType(types) || IsBaseChartType(types);
		}

		internal int GetIndex()
		{
			return index;
		}

		public void SetIndex(int value)
		{
			index = value;
		}

		internal int GetSortIndex()
		{
			return sortIndex;
		}

		public void SetSortIndex(int value)
		{
			sortIndex = value;
		}

		internal int GetPlotOrder()
		{
			return plotOrder;
		}

		public void SetPlotOrder(int value)
		{
			plotOrder = value;
		}

		public void SetFormatIndex(int value)
		{
			formatIndex = value;
		}

		/// <summary>
		/// Index of the palette colour of the series: its format index when one was set, else its
		/// index.
		/// </summary>
		internal int GetColorIndex()
		{
			return formatIndex >= 0 ? formatIndex : index;
		}

		/// <summary>
		/// Index of the series' legend entry.
		/// </summary>
		internal int GetLegendEntryIndex()
		{
			return index;
		}

		internal AxisRoles.AxisGroup GetAxisGroup()
		{
			return axisGroup;
		}

		internal void SetAxisGroup(AxisRoles.AxisGroup value)
		{
			axisGroup = value;
		}

		/// <summary>
		/// Plotting on the secondary axes moves the series to the secondary axis group.
		/// </summary>
		public bool PlotOnSecondAxis
		{
			get { return plotOnSecondAxis; }
			set
			{
				plotOnSecondAxis = value;
				axisGroup = value ? AxisRoles.AxisGroup.Secondary : AxisRoles.AxisGroup.Primary;
			}
		}

		internal PointStore.DataPointCollection GetPoints()
		{
			return points;
		}

		internal PointStore.DataPointCollection GetDataPoints()
		{
			return points;
		}

		public ap.IPointCollection Points
		{
			get { return points; }
		}

		/// <summary>
		/// The "other" slice of a pie of pie or bar of pie chart, which sums the points moved to
		/// the second plot.
		/// </summary>
		internal DataPoints2.DataPoint GetOtherPoint()
		{
			return otherPoint;
		}

		ap.IPoint bwa.Series2.GetOtherPoint()
		{
			return otherPoint;
		}

		internal TrendlineCollection GetTrendlines()
		{
			return trendlines;
		}

		pv.IItemCollection bwa.Series2.GetTrendlines()
		{
			return trendlines;
		}

		internal Canvas2.LineFormat GetLineFormat()
		{
			return line;
		}

		public btu.ILineFormat Line
		{
			get { return line; }
		}

		internal Shading2.AreaFill GetFill()
		{
			return area;
		}

		public alc.IArea Area
		{
			get { return area; }
		}

		internal Charting.Markers.MarkerFormat GetMarker()
		{
			return marker;
		}

		public byi.IDataPointMarker Marker
		{
			get { return marker; }
		}

		internal Charting.DataLabels.DataLabel GetDataLabel()
		{
			return dataLabel;
		}

		public ael.IDataLabel DataLabels
		{
			get { return dataLabel; }
		}

		/// <summary>
		/// True when the series' data labels show something.
		/// </summary>
		internal bool HasDataLabels()
		{
			return dataLabel.ShouldShowLabel();
		}

		internal ErrorBars.ErrorBar GetYErrorBars()
		{
			return yErrorBar;
		}

		public aav.IErrorBar YErrorBar
		{
			get { return yErrorBar; }
		}

		internal ErrorBars.ErrorBar GetXErrorBars()
		{
			return xErrorBar;
		}

		public aav.IErrorBar XErrorBar
		{
			get { return xErrorBar; }
		}

		internal Canvas2.LineFormat GetDropLineFormat()
		{
			return dropLines;
		}

		public btu.ILineFormat DropLines
		{
			get { return dropLines; }
		}

		internal Canvas2.LineFormat GetHighLowLineFormat()
		{
			return highLowLines;
		}

		public btu.ILineFormat GetHighLowLines()
		{
			return highLowLines;
		}

		internal nf.BarFillStyle GetUpBarsFill()
		{
			return upBars;
		}

		public bau.IChartElement UpBars
		{
			get { return upBars; }
		}

		internal nf.BarFillStyle GetDownBarsFill()
		{
			return downBars;
		}

		public bau.IChartElement DownBars
		{
			get { return downBars; }
		}

		internal Canvas2.LineFormat GetSeriesLineFormat()
		{
			return seriesLines;
		}

		public btu.ILineFormat SeriesLines
		{
			get { return seriesLines; }
		}

		internal Canvas2.LineFormat GetLeaderLineFormat()
		{
			return leaderLines;
		}

		public btu.ILineFormat LeaderLines
		{
			get { return leaderLines; }
		}

		public bool HasDropLines
		{
			get { return hasDropLines; }
			set { hasDropLines = value; }
		}

		/// <summary>
		/// True when high-low lines join the highest and lowest value at each category.
		/// </summary>
		internal bool HasHighLowLines()
		{
			return hasHighLowLines;
		}

		public void SetHasHighLowLines(bool value)
		{
			hasHighLowLines = value;
		}

		public bool HasSeriesLines
		{
			get { return hasSeriesLines; }
			set { hasSeriesLines = value; }
		}

		public bool HasUpDownBars
		{
			get { return hasUpDownBars; }
			set { hasUpDownBars = value; }
		}

		public bool HasLeaderLines
		{
			get { return hasLeaderLines; }
			set { hasLeaderLines = value; }
		}

		public bool Smooth
		{
			get { return smooth; }
			set { smooth = value; }
		}

		/// <summary>
		/// Setting the varied colours also makes them the series' own choice.
		/// </summary>
		public bool IsColorVaried
		{
			get { return isColorVaried; }
			set
			{
				isColorVaried = value;
				autoVaryColors = value;
			}
		}

		/// <summary>
		/// True when the points of the series take a colour each.
		/// </summary>
		internal bool HasAutoVaryColors()
		{
			return autoVaryColors;
		}

		internal bool IsVisible()
		{
			return visible;
		}

		internal void SetVisible(bool value)
		{
			visible = value;
		}

		internal bool IsShadowed()
		{
			return shadowed;
		}

		/// <summary>
		/// The shadow applies to the series and to all its points.
		/// </summary>
		public void SetShadowed(bool value)
		{
			shadowed = value;
			for (int i = 0; i < points.Count; i++)
				if (points.GetAt(i) != null)
					points.GetAt(i).SetShadowed(value);
		}

		public int GapWidth
		{
			get { return gapWidth; }
			set { gapWidth = value; }
		}

		public int Overlap
		{
			get { return overlap; }
			set { overlap = value; }
		}

		internal int GetFirstSliceAngle()
		{
			return firstSliceAngle;
		}

		public void SetFirstSliceAngle(int value)
		{
			firstSliceAngle = value;
		}

		public int DoughnutHoleSize
		{
			get { return doughnutHoleSize; }
			set { doughnutHoleSize = value; }
		}

		/// <summary>
		/// Size of the second plot of a pie of pie or bar of pie chart, in percent of the first.
		/// </summary>
		internal int GetSecondPlotSize()
		{
			return secondPlotSize;
		}

		public void SetSecondPlotSize(int value)
		{
			secondPlotSize = value;
		}

		public double Explosion
		{
			get { return explosion; }
			set { explosion = value; }
		}

		public bgf.DashStyleNative SplitType
		{
			get { return splitType; }
			set { splitType = value; }
		}

		public double SplitValue
		{
			get { return splitValue; }
			set { splitValue = value; }
		}

		public jv.BarShapeKind BarShape
		{
			get { return barShape; }
			set { barShape = value; }
		}

		public int BubbleScale
		{
			get { return bubbleScale; }
			set { bubbleScale = value; }
		}

		public bool ShowNegativeBubbles
		{
			get { return showNegativeBubbles; }
			set { showNegativeBubbles = value; }
		}

		public ed.BubbleSizeMode SizeRepresents
		{
			get { return sizeRepresents; }
			set { sizeRepresents = value; }
		}

		/// <summary>
		/// Types drawn as a line through the points: line, XY with lines and unfilled radar.
		/// </summary>
		internal bool IsDrawnAsLine()
		{
			return IsLineType() || IsChartType(Stacking.ChartType.ScatterConnectedByCurvesWithDataMarker, Stacking.ChartType.ScatterConnectedByCurvesWithoutDataMarker,
				Stacking.ChartType.ScatterConnectedByLinesWithDataMarker, Stacking.ChartType.ScatterConnectedByLinesWithoutDataMarker,
				Stacking.ChartType.Radar, Stacking.ChartType.RadarWithMarkers);
		}

		/// <summary>
		/// Line chart types.
		/// </summary>
		internal bool IsLineType()
		{
			return IsChartType(Stacking.ChartType.Line, Stacking.ChartType.LineStacked, Stacking.ChartType.Line100PercentStacked,
				Stacking.ChartType.LineWithDataMarkers, Stacking.ChartType.LineStackedWithDataMarkers,
				Stacking.ChartType.Line100PercentStackedWithDataMarkers, Stacking.ChartType.Line3D);
		}

		/// <summary>
		/// Stacked types, whose values add up from series to series.
		/// </summary>
		internal bool IsStacked()
		{
			return IsChartType(Stacking.ChartType.AreaStacked, Stacking.ChartType.Area3DStacked, Stacking.ChartType.BarStacked,
				Stacking.ChartType.Bar3DStacked, Stacking.ChartType.ColumnStacked, Stacking.ChartType.Column3DStacked,
				Stacking.ChartType.ConeStacked, Stacking.ChartType.ConicalBarStacked, Stacking.ChartType.CylinderStacked,
				Stacking.ChartType.CylindricalBarStacked, Stacking.ChartType.PyramidStacked, Stacking.ChartType.PyramidBarStacked,
				Stacking.ChartType.LineStacked, Stacking.ChartType.LineStackedWithDataMarkers);
		}

		/// <summary>
		/// Stacked line and area types, whose values add up whatever their sign.
		/// </summary>
		internal bool IsStackedLineOrArea()
		{
			return IsChartType(Stacking.ChartType.AreaStacked, Stacking.ChartType.Area3DStacked, Stacking.ChartType.LineStacked,
				Stacking.ChartType.LineStackedWithDataMarkers);
		}

		/// <summary>
		/// 100% stacked types.
		/// </summary>
		internal bool IsPercentStacked()
		{
			return IsChartType(Stacking.ChartType.Area100PercentStacked, Stacking.ChartType.Area3D100PercentStacked, Stacking.ChartType.Bar100PercentStacked,
				Stacking.ChartType.Bar3D100PercentStacked, Stacking.ChartType.Column100PercentStacked, Stacking.ChartType.Column3D100PercentStacked,
				Stacking.ChartType.Cone100PercentStacked, Stacking.ChartType.ConicalBar100PercentStacked, Stacking.ChartType.Cylinder100PercentStacked,
				Stacking.ChartType.CylindricalBar100PercentStacked, Stacking.ChartType.Pyramid100PercentStacked, Stacking.ChartType.PyramidBar100PercentStacked,
				Stacking.ChartType.Line100PercentStacked, Stacking.ChartType.Line100PercentStackedWithDataMarkers);
		}

		/// <summary>
		/// 100% stacked line and area types.
		/// </summary>
		internal bool IsPercentStackedLineOrArea()
		{
			return IsChartType(Stacking.ChartType.Area100PercentStacked, Stacking.ChartType.Area3D100PercentStacked, Stacking.ChartType.Line100PercentStacked,
				Stacking.ChartType.Line100PercentStackedWithDataMarkers);
		}

		/// <summary>
		/// Pie and doughnut types, which have no axes and show percentages.
		/// </summary>
		internal bool IsPieType()
		{
			return IsChartType(Stacking.ChartType.Pie, Stacking.ChartType.Pie3D, Stacking.ChartType.PiePie, Stacking.ChartType.PieExploded,
				Stacking.ChartType.Pie3DExploded, Stacking.ChartType.PieBar, Stacking.ChartType.Doughnut, Stacking.ChartType.DoughnutExploded);
		}

		/// <summary>
		/// Horizontal bar types: categories run down the left side and values across.
		/// </summary>
		internal bool IsHorizontalBarType()
		{
			return IsChartType(Stacking.ChartType.Bar, Stacking.ChartType.BarStacked, Stacking.ChartType.Bar100PercentStacked,
				Stacking.ChartType.Bar3DClustered, Stacking.ChartType.Bar3DStacked, Stacking.ChartType.Bar3D100PercentStacked,
				Stacking.ChartType.ConicalBar, Stacking.ChartType.ConicalBarStacked, Stacking.ChartType.ConicalBar100PercentStacked,
				Stacking.ChartType.CylindricalBar, Stacking.ChartType.CylindricalBarStacked, Stacking.ChartType.CylindricalBar100PercentStacked,
				Stacking.ChartType.PyramidBar, Stacking.ChartType.PyramidBarStacked, Stacking.ChartType.PyramidBar100PercentStacked);
		}

		/// <summary>
		/// Bubble types, which show bubble sizes.
		/// </summary>
		internal bool IsBubbleType()
		{
			return IsChartType(Stacking.ChartType.Bubble, Stacking.ChartType.Bubble3D);
		}

		/// <summary>
		/// XY types (scatter and bubble), whose category axis is a value axis.
		/// </summary>
		internal bool IsXYType()
		{
			return IsChartType(Stacking.ChartType.Scatter, Stacking.ChartType.ScatterConnectedByCurvesWithDataMarker,
				Stacking.ChartType.ScatterConnectedByCurvesWithoutDataMarker, Stacking.ChartType.ScatterConnectedByLinesWithDataMarker,
				Stacking.ChartType.ScatterConnectedByLinesWithoutDataMarker) || IsBubbleType();
		}

		internal bool IsRadial()
		{
			return IsChartType(Stacking.ChartType.Radar, Stacking.ChartType.RadarWithMarkers, Stacking.ChartType.RadarFilled);
		}

		/// <summary>
		/// True when the data labels show the series name alone, so one label stands for the
		/// whole series.
		/// </summary>
		internal bool ShowsSeriesNameOnly()
		{
			return dataLabel.IsSeriesNameOnly();
		}

		/// <summary>
		/// True when every value is above zero, so the values fit a logarithmic value axis.
		/// </summary>
		internal bool AllValuesPositive()
		{
			for (int i = 0; i < points.Count; i++)
			{
				DataPoints2.DataPoint point = points.GetAt(i);
				if (point != null && !point.imethod_0() && point.YValue <= 0.0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// True when every X value is above zero, so they fit a logarithmic X axis.
		/// </summary>
		internal bool AllXValuesPositive()
		{
			for (int i = 0; i < points.Count; i++)
			{
				DataPoints2.DataPoint point = points.GetAt(i);
				if (point != null && !point.imethod_2() && point.XValue <= 0.0)
					return false;
			}
			return true;
		}

		public void Dispose()
		{
			if (disposed)
				return;
			disposed = true;
			foreach (DataPoints2.DataPoint point in points)
				point.Dispose();
			otherPoint.Dispose();
			area.Dispose();
			marker.Dispose();
			dataLabel.Dispose();
			upBars.Dispose();
			downBars.Dispose();
		}
	}

	/// <summary>
	/// The trendlines of a series of the modern chart canvas, in the order they were added.
	/// </summary>
	internal class TrendlineCollection : CollectionBase, pv.IItemCollection
	{
		private ChartModel2.ChartArea area;

		private Series2 series;

		internal TrendlineCollection(ChartModel2.ChartArea area, Series2 series)
		{
			this.area = area;
			this.series = series;
		}

		internal Series2 GetSeries()
		{
			return series;
		}

		internal byx.StackItem GetTrendline(int index)
		{
			return (byx.StackItem)InnerList[index];
		}

		public bob.IItem this[int index]
		{
			get { return (bob.IItem)InnerList[index]; }
		}

		/// <summary>
		/// Adds a trendline of the type and returns its index.
		/// </summary>
		public int Add(bjp.TrendlineType type)
		{
			byx.StackItem trendline = new byx.StackItem(area, this);
			trendline.Type = type;
			return InnerList.Add(trendline);
		}
	}
}
