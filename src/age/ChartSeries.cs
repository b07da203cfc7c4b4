using System;
using System.Drawing;

namespace age
{
	/// <summary>
	/// One series of a legacy chart area: its chart type and axis group, its points, the line,
	/// fill, marker and data labels it draws with, its error bars and trendlines, and the settings
	/// of its chart group (gap, overlap, drop and high-low lines, up/down bars, pie and bubble
	/// settings).
	/// </summary>
	internal class ChartSeries : bwa.Series2, IDisposable
	{
		private l.ChartArea area;

		private App.Charting4.SeriesCollection owner;

		private Stacking.ChartType type;

		private string name;

		private buw.PointCollection points;

		private Collections.ItemCollection trendlines;

		private cma.LineStyle line;

		private bqn.FillStyle fill;

		private tq.SeriesMarker marker;

		private Charting14.DataLabel dataLabel;

		private bdw.ErrorBar yErrorBar;

		private bdw.ErrorBar xErrorBar;

		private cma.LineStyle dropLines;

		private cma.LineStyle highLowLines;

		private cma.LineStyle seriesLines;

		private cma.LineStyle leaderLines;

		private bxy.BarFill downBars;

		private bxy.BarFill upBars;

		private acj.DataPoint summaryPoint;

		private acj.DataPoint keyPoint;

		private int index;

		private int legendId;

		private int plotOrder;

		private int formatIndex = -1;

		private bool plotOnSecondAxis;

		private bool isColorVaried;

		private bool hasDropLines;

		private bool hasHighLowLines;

		private bool hasSeriesLines;

		private bool hasUpDownBars;

		private bool hasLeaderLines;

		private bool smooth;

		private int gapWidth = 150;

		private int overlap;

		private float explosion;

		private int firstSliceAngle;

		private int doughnutHoleSize = 50;

		private int secondPlotSize = 75;

		private bgf.DashStyleNative splitType;

		private double splitValue;

		private jv.BarShapeKind barShape = jv.BarShapeKind.Box;

		private int bubbleScale = 100;

		private ed.BubbleSizeMode sizeRepresents = ed.BubbleSizeMode.Area;

		private bool showNegativeBubbles;

		private bool disposed;

		/// <summary>
		/// Size of the series' row in the data table, set when the table is measured.
		/// </summary>
		internal Size yvp;

		internal ChartSeries(l.ChartArea area, App.Charting4.SeriesCollection owner, Stacking.ChartType type)
		{
			this.area = area;
			this.owner = owner;
			this.type = type;
			points = new buw.PointCollection(area, this);
			trendlines = new Collections.ItemCollection(area, this);
			line = new cma.LineStyle(area);
			fill = new bqn.FillStyle(area);
			marker = new tq.SeriesMarker(area, this);
			dataLabel = new Charting14.DataLabel(new bxy.BarFill(area, this));
			yErrorBar = new bdw.ErrorBar(area, this);
			xErrorBar = new bdw.ErrorBar(area, this);
			dropLines = new cma.LineStyle(area);
			highLowLines = new cma.LineStyle(area);
			seriesLines = new cma.LineStyle(area);
			leaderLines = new cma.LineStyle(area);
			downBars = new bxy.BarFill(area, this);
			upBars = new bxy.BarFill(area, this);
			summaryPoint = new acj.DataPoint(area, 0);
			keyPoint = new acj.DataPoint(area, 0);
		}

		internal l.ChartArea GetChartArea()
		{
			return area;
		}

		internal void SetChartArea(l.ChartArea value)
		{
			area = value;
		}

		/// <summary>
		/// The series collection the series belongs to.
		/// </summary>
		internal App.Charting4.SeriesCollection GetOwner()
		{
			return owner;
		}

		internal void SetOwner(App.Charting4.SeriesCollection value)
		{
			owner = value;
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

		/// <summary>
		/// Name of the series as a label of the series axis.
		/// </summary>
		internal object GetSeriesAxisLabel()
		{
			return name;
		}

		public Stacking.ChartType Type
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

		internal Stacking.ChartType GetChartType()
		{
			return type;
		}

		internal void SetChartType(Stacking.ChartType value)
		{
			type = value;
		}

		/// <summary>
		/// True when the series has one of the given chart types.
		/// </summary>
		internal bool IsChartType(params Stacking.ChartType[] types)
		{
			for (int i = 0; i < types.Length; i++)
			{
				if (type == types[i])
					return true;
			}
			return false;
		}

		internal bool IsBaseChartType(params Stacking.ChartType[] types)
		{
			return IsChartType(types);
		}

		internal int GetIndex()
		{
			return index;
		}

		internal object GetSeriesIndex()
		{
			return index;
		}

		internal void imethod_8(int value)
		{
			index = value;
		}

		public void SetIndex(int value)
		{
			index = value;
		}

		/// <summary>
		/// Id of the series' legend entry.
		/// </summary>
		internal int GetSortIndex()
		{
			return legendId;
		}

		internal void imethod_1(int value)
		{
			legendId = value;
		}

		public void SetSortIndex(int value)
		{
			legendId = value;
		}

		/// <summary>
		/// Plot order of the series; series are drawn by plot order, then by position.
		/// </summary>
		internal int GetPlotOrder()
		{
			return plotOrder;
		}

		internal void imethod_0(int value)
		{
			plotOrder = value;
		}

		public void SetPlotOrder(int value)
		{
			plotOrder = value;
		}

		/// <summary>
		/// Index of the automatic colour of the series: the format index when one is set, else
		/// the position.
		/// </summary>
		internal int GetColorIndex()
		{
			return formatIndex >= 0 ? formatIndex : index;
		}

		public void SetFormatIndex(int value)
		{
			formatIndex = value;
		}

		/// <summary>
		/// True when the automatic colours come from the palette of a chart style other than the
		/// default one (2); lines then take the same entry as fills instead of one eight further on.
		/// </summary>
		internal bool UsesStylePalette()
		{
			return area.GetStyle() != 2;
		}

		internal bool GetPaletteIndex()
		{
			return UsesStylePalette();
		}

		public bool IsColorVaried
		{
			get
			{
				return isColorVaried;
			}
			set
			{
				isColorVaried = value;
			}
		}

		/// <summary>
		/// True while the series' fill is automatic, so a pie varies its colours by point.
		/// </summary>
		internal bool IsFillAutomatic()
		{
			return fill.Formatting == cit.TextFormatting2.Automatic;
		}

		public bool PlotOnSecondAxis
		{
			get
			{
				return plotOnSecondAxis;
			}
			set
			{
				plotOnSecondAxis = value;
			}
		}

		internal AxisRoles.AxisGroup GetAxisGroup()
		{
			return plotOnSecondAxis ? AxisRoles.AxisGroup.Secondary : AxisRoles.AxisGroup.Primary;
		}

		internal buw.PointCollection GetPoints()
		{
			return points;
		}

		public ap.IPointCollection Points
		{
			get
			{
				return points;
			}
		}

		/// <summary>
		/// The point that stands for the slices gathered into the second plot of a pie of pie.
		/// </summary>
		internal acj.DataPoint GetSummaryPoint()
		{
			return summaryPoint;
		}

		internal Collections.ItemCollection GetTrendlines()
		{
			return trendlines;
		}

		pv.IItemCollection bwa.Series2.GetTrendlines()
		{
			return trendlines;
		}

		/// <summary>
		/// The point that stands for the slices of the second plot of a pie of pie.
		/// </summary>
		public ap.IPoint GetOtherPoint()
		{
			return summaryPoint;
		}

		internal cma.LineStyle GetLineFormat()
		{
			return line;
		}

		public btu.ILineFormat Line
		{
			get
			{
				return line;
			}
		}

		internal bqn.FillStyle GetFill()
		{
			return fill;
		}

		public alc.IArea Area
		{
			get
			{
				return fill;
			}
		}

		internal tq.SeriesMarker GetMarker()
		{
			return marker;
		}

		public byi.IDataPointMarker Marker
		{
			get
			{
				return marker;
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

		internal bdw.ErrorBar GetYErrorBar()
		{
			return yErrorBar;
		}

		public aav.IErrorBar YErrorBar
		{
			get
			{
				return yErrorBar;
			}
		}

		internal bdw.ErrorBar GetXErrorBar()
		{
			return xErrorBar;
		}

		public aav.IErrorBar XErrorBar
		{
			get
			{
				return xErrorBar;
			}
		}

		public btu.ILineFormat DropLines
		{
			get
			{
				return dropLines;
			}
		}

		public btu.ILineFormat GetHighLowLines()
		{
			return highLowLines;
		}

		internal cma.LineStyle GetSeriesLineStyle()
		{
			return seriesLines;
		}

		public btu.ILineFormat SeriesLines
		{
			get
			{
				return seriesLines;
			}
		}

		internal cma.LineStyle GetLeaderLineStyle()
		{
			return leaderLines;
		}

		public btu.ILineFormat LeaderLines
		{
			get
			{
				return leaderLines;
			}
		}

		public bau.IChartElement DownBars
		{
			get
			{
				return downBars;
			}
		}

		public bau.IChartElement UpBars
		{
			get
			{
				return upBars;
			}
		}

		public bool HasDropLines
		{
			get
			{
				return hasDropLines;
			}
			set
			{
				hasDropLines = value;
			}
		}

		/// <summary>
		/// True when the series draws high-low lines.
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
			get
			{
				return hasSeriesLines;
			}
			set
			{
				hasSeriesLines = value;
			}
		}

		public bool HasUpDownBars
		{
			get
			{
				return hasUpDownBars;
			}
			set
			{
				hasUpDownBars = value;
			}
		}

		public bool HasLeaderLines
		{
			get
			{
				return hasLeaderLines;
			}
			set
			{
				hasLeaderLines = value;
			}
		}

		public bool Smooth
		{
			get
			{
				return smooth;
			}
			set
			{
				smooth = value;
			}
		}

		/// <summary>
		/// Space between bar clusters in percent of a bar.
		/// </summary>
		public int GapWidth
		{
			get
			{
				return gapWidth;
			}
			set
			{
				gapWidth = value;
			}
		}

		/// <summary>
		/// Overlap of the bars of one cluster in percent of a bar (-100 to 100).
		/// </summary>
		public int Overlap
		{
			get
			{
				return overlap;
			}
			set
			{
				overlap = value;
			}
		}

		public float Explosion
		{
			get
			{
				return explosion;
			}
			set
			{
				explosion = value;
			}
		}

		double bwa.Series2.Explosion
		{
			get
			{
				return explosion;
			}
			set
			{
				explosion = (float)value;
			}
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
			get
			{
				return doughnutHoleSize;
			}
			set
			{
				doughnutHoleSize = value;
			}
		}

		/// <summary>
		/// Size of the second plot of a pie of pie or bar of pie, in percent of the first.
		/// </summary>
		internal int GetSecondPlotSize()
		{
			return secondPlotSize;
		}

		public void SetSecondPlotSize(int value)
		{
			secondPlotSize = value;
		}

		public bgf.DashStyleNative SplitType
		{
			get
			{
				return splitType;
			}
			set
			{
				splitType = value;
			}
		}

		public double SplitValue
		{
			get
			{
				return splitValue;
			}
			set
			{
				splitValue = value;
			}
		}

		public jv.BarShapeKind BarShape
		{
			get
			{
				return barShape;
			}
			set
			{
				barShape = value;
			}
		}

		public int BubbleScale
		{
			get
			{
				return bubbleScale;
			}
			set
			{
				bubbleScale = value;
			}
		}

		public ed.BubbleSizeMode SizeRepresents
		{
			get
			{
				return sizeRepresents;
			}
			set
			{
				sizeRepresents = value;
			}
		}

		public bool ShowNegativeBubbles
		{
			get
			{
				return showNegativeBubbles;
			}
			set
			{
				showNegativeBubbles = value;
			}
		}

		/// <summary>
		/// Gives every point of the series a shadow, or takes it away.
		/// </summary>
		public void SetShadowed(bool value)
		{
			for (int i = 0; i < points.Count; i++)
			{
				acj.DataPoint point = points.GetPoint(i);
				if (point != null)
					point.SetShadowed(value);
			}
		}

		/// <summary>
		/// A pie is scaled to its plot unless its slices are exploded.
		/// </summary>
		internal bool IsAutoScaled()
		{
			return explosion == 0f;
		}

		/// <summary>
		/// Line types: the series draws a line through its points.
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
		/// Bar and column chart types.
		/// </summary>
		internal bool IsBarOrColumnType()
		{
			return IsBarOrColumn(type);
		}

		/// <summary>
		/// Stacked chart types.
		/// </summary>
		internal bool IsStackedType()
		{
			return IsChartType(Stacking.ChartType.AreaStacked, Stacking.ChartType.Area3DStacked, Stacking.ChartType.BarStacked,
				Stacking.ChartType.Bar3DStacked, Stacking.ChartType.ColumnStacked, Stacking.ChartType.Column3DStacked,
				Stacking.ChartType.ConeStacked, Stacking.ChartType.ConicalBarStacked, Stacking.ChartType.CylinderStacked,
				Stacking.ChartType.CylindricalBarStacked, Stacking.ChartType.PyramidStacked, Stacking.ChartType.PyramidBarStacked,
				Stacking.ChartType.LineStacked, Stacking.ChartType.LineStackedWithDataMarkers);
		}

		/// <summary>
		/// Stacked line and area types, whose values add up across series whatever their sign.
		/// </summary>
		internal bool IsStackedLineOrArea()
		{
			return IsChartType(Stacking.ChartType.AreaStacked, Stacking.ChartType.Area3DStacked, Stacking.ChartType.LineStacked,
				Stacking.ChartType.LineStackedWithDataMarkers);
		}

		/// <summary>
		/// 100% stacked chart types.
		/// </summary>
		internal bool IsLinearGauge()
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
		/// Pie and doughnut types.
		/// </summary>
		internal bool IsPieType()
		{
			return IsChartType(Stacking.ChartType.Pie, Stacking.ChartType.Pie3D, Stacking.ChartType.PiePie, Stacking.ChartType.PieExploded,
				Stacking.ChartType.Pie3DExploded, Stacking.ChartType.PieBar, Stacking.ChartType.Doughnut, Stacking.ChartType.DoughnutExploded);
		}

		/// <summary>
		/// Three-dimensional chart types.
		/// </summary>
		internal bool Is3DType()
		{
			return IsChartType(Stacking.ChartType.Area3D, Stacking.ChartType.Area3DStacked, Stacking.ChartType.Area3D100PercentStacked,
				Stacking.ChartType.Bar3DClustered, Stacking.ChartType.Bar3DStacked, Stacking.ChartType.Bar3D100PercentStacked,
				Stacking.ChartType.Column3DClustered, Stacking.ChartType.Column3DStacked, Stacking.ChartType.Column3D100PercentStacked,
				Stacking.ChartType.Column3D, Stacking.ChartType.Line3D, Stacking.ChartType.Pie3D, Stacking.ChartType.Pie3DExploded,
				Stacking.ChartType.Bubble3D, Stacking.ChartType.Surface3D);
		}

		/// <summary>
		/// Radar types.
		/// </summary>
		internal bool IsRadarType()
		{
			return IsChartType(Stacking.ChartType.Radar, Stacking.ChartType.RadarWithMarkers, Stacking.ChartType.RadarFilled);
		}

		/// <summary>
		/// Bubble types.
		/// </summary>
		internal bool IsBubbleType()
		{
			return IsChartType(Stacking.ChartType.Bubble, Stacking.ChartType.Bubble3D);
		}

		/// <summary>
		/// XY types, whose category axis is a value axis.
		/// </summary>
		internal bool IsXYType()
		{
			return type == Stacking.ChartType.Scatter || type == Stacking.ChartType.ScatterConnectedByCurvesWithDataMarker ||
				type == Stacking.ChartType.ScatterConnectedByCurvesWithoutDataMarker || type == Stacking.ChartType.ScatterConnectedByLinesWithDataMarker ||
				type == Stacking.ChartType.ScatterConnectedByLinesWithoutDataMarker || IsBubbleType();
		}

		/// <summary>
		/// Line types, whose data labels sit at the points; area labels sit halfway to the axis.
		/// </summary>
		internal bool PlacesLabelsAtPoints()
		{
			return IsLineType();
		}

		private static bool IsBarOrColumn(Stacking.ChartType value)
		{
			switch (value)
			{
				case Stacking.ChartType.Bar:
				case Stacking.ChartType.BarStacked:
				case Stacking.ChartType.Bar100PercentStacked:
				case Stacking.ChartType.Bar3DClustered:
				case Stacking.ChartType.Bar3DStacked:
				case Stacking.ChartType.Bar3D100PercentStacked:
				case Stacking.ChartType.Column:
				case Stacking.ChartType.ColumnStacked:
				case Stacking.ChartType.Column100PercentStacked:
				case Stacking.ChartType.Column3DClustered:
				case Stacking.ChartType.Column3DStacked:
				case Stacking.ChartType.Column3D100PercentStacked:
				case Stacking.ChartType.Column3D:
				case Stacking.ChartType.Cone:
				case Stacking.ChartType.ConeStacked:
				case Stacking.ChartType.Cone100PercentStacked:
				case Stacking.ChartType.ConicalBar:
				case Stacking.ChartType.ConicalBarStacked:
				case Stacking.ChartType.ConicalBar100PercentStacked:
				case Stacking.ChartType.ConicalColumn3D:
				case Stacking.ChartType.Cylinder:
				case Stacking.ChartType.CylinderStacked:
				case Stacking.ChartType.Cylinder100PercentStacked:
				case Stacking.ChartType.CylindricalBar:
				case Stacking.ChartType.CylindricalBarStacked:
				case Stacking.ChartType.CylindricalBar100PercentStacked:
				case Stacking.ChartType.CylindricalColumn3D:
				case Stacking.ChartType.Pyramid:
				case Stacking.ChartType.PyramidStacked:
				case Stacking.ChartType.Pyramid100PercentStacked:
				case Stacking.ChartType.PyramidBar:
				case Stacking.ChartType.PyramidBarStacked:
				case Stacking.ChartType.PyramidBar100PercentStacked:
				case Stacking.ChartType.PyramidColumn3D:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gives every point whose fill is automatic the series' fill colours.
		/// </summary>
		internal void UpdateFillFormat()
		{
			for (int i = 0; i < points.Count; i++)
			{
				acj.DataPoint point = points.GetPoint(i);
				if (point != null && point.GetFill().Formatting == cit.TextFormatting2.Automatic)
				{
					point.GetFill().ForegroundColor = fill.ForegroundColor;
					point.GetFill().BackgroundColor = fill.BackgroundColor;
				}
			}
		}

		/// <summary>
		/// Gives every point whose border is automatic the series' line colour and style.
		/// </summary>
		internal void UpdateLineFormat()
		{
			for (int i = 0; i < points.Count; i++)
			{
				acj.DataPoint point = points.GetPoint(i);
				if (point != null && point.GetBorder().Formatting == cit.TextFormatting2.Automatic)
				{
					point.GetBorder().SetAutomaticColor(line.Color);
					point.GetBorder().Settings.Width = line.Settings.Width;
					point.GetBorder().Settings.DashStyle = line.Settings.DashStyle;
				}
			}
		}

		/// <summary>
		/// Gives every point the series' marker style and size unless the point sets its own.
		/// </summary>
		internal void UpdateMarkerFormat()
		{
			for (int i = 0; i < points.Count; i++)
			{
				acj.DataPoint point = points.GetPoint(i);
				if (point != null && point.GetMarker().MarkerStyle == nc.MarkerStyle.Automatic)
				{
					point.GetMarker().MarkerStyle = marker.MarkerStyle;
					point.GetMarker().MarkerSize = marker.MarkerSize;
				}
			}
		}

		/// <summary>
		/// Passes the series' data label settings on to its points.
		/// </summary>
		internal void UpdateDataLabels()
		{
			for (int i = 0; i < points.Count; i++)
			{
				acj.DataPoint point = points.GetPoint(i);
				if (point != null)
					point.CopySeriesDataLabel();
			}
		}

		/// <summary>
		/// Brings the points up to date with the series after drawing: labels, lines, fills and
		/// markers that are still automatic follow the series.
		/// </summary>
		internal void UpdatePointFormats()
		{
			UpdateDataLabels();
			UpdateLineFormat();
			UpdateFillFormat();
			UpdateMarkerFormat();
		}

		// Readable names used by some renderers for the same values.

		internal buw.PointCollection GetDataPoints()
		{
			return points;
		}

		internal bxy.BarFill GetDownBarsFill()
		{
			return downBars;
		}

		internal bxy.BarFill GetUpBarsFill()
		{
			return upBars;
		}

		internal cma.LineStyle GetDropLineStyle()
		{
			return dropLines;
		}

		internal cma.LineStyle GetHighLowLineStyle()
		{
			return highLowLines;
		}

		internal bdw.ErrorBar GetErrorBar()
		{
			return yErrorBar;
		}

		internal cma.LineStyle GetLineStyle()
		{
			return line;
		}

		internal bool ShowsHighLowLines()
		{
			return hasHighLowLines;
		}

		/// <summary>
		/// True for a series drawn against a category axis: all but pie and doughnut.
		/// </summary>
		internal bool HasCategoryAxis()
		{
			return !IsPieType();
		}

		/// <summary>
		/// True for a series drawn against a value axis: all but pie and doughnut.
		/// </summary>
		internal bool HasValueAxis()
		{
			return !IsPieType();
		}

		/// <summary>
		/// A point that carries the series' own fill, line and marker, for drawing the series'
		/// key when it has no points.
		/// </summary>
		internal acj.DataPoint GetKeyPoint()
		{
			keyPoint.GetFill().Formatting = fill.Formatting;
			keyPoint.GetFill().ForegroundColor = fill.ForegroundColor;
			keyPoint.GetFill().BackgroundColor = fill.BackgroundColor;
			keyPoint.GetBorder().Formatting = line.Formatting;
			keyPoint.GetBorder().SetAutomaticColor(line.Color);
			keyPoint.GetMarker().MarkerStyle = marker.MarkerStyle;
			keyPoint.GetMarker().MarkerSize = marker.MarkerSize;
			return keyPoint;
		}

		~ChartSeries()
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
					fill.Dispose();
					marker.Dispose();
					dataLabel.Dispose();
					downBars.Dispose();
					upBars.Dispose();
					summaryPoint.Dispose();
					keyPoint.Dispose();
				}
				disposed = true;
			}
		}
	}
}
