using System.Collections;
using System.Drawing;

namespace asc
{
	/// <summary>
	/// Common base of the two chart canvases, the legacy l.ChartArea and the modern
	/// ChartModel2.ChartArea. It keeps the chart-wide settings the image exporter copies from a
	/// chart model (type, 3-D view, gaps, what is shown, style, palette, number formats, the
	/// embedded charts) and gives access to the parts each canvas builds in its own way: series,
	/// axes, title, legend, data table, walls and floor. A canvas is a render job: the exporter
	/// hands it the context it draws into.
	/// </summary>
	internal abstract class ChartCanvas : vg.ChartRenderJobBase
	{
		private Stacking.ChartType type;

		private int rotation = 20;

		private int elevation = 15;

		private int gapDepth = 150;

		private int gapWidth = 150;

		private int depthPercent = 100;

		private int heightPercent = 100;

		private bool autoScaling = true;

		private bool rightAngleAxes;

		private bool isLegendShown = true;

		private bool isDataTableShown;

		private bool isInnerMode;

		private bool isRectangularCornered;

		private int x;

		private int y;

		private int style = 2;

		private string defaultFontName;

		private bool date1904;

		private Formatting4.LocaleFormatter numberFormats;

		private Color[] palette;

		private bool watermarkVisible;

		private ArrayList childCharts = new ArrayList();

		private Graphics2.RenderContext surface;

		public virtual Stacking.ChartType Type
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// Rotation of a 3-D chart around the vertical axis, in degrees.
		/// </summary>
		public virtual int Rotation
		{
			get { return rotation; }
			set { rotation = value; }
		}

		/// <summary>
		/// Angle a 3-D chart is viewed from, in degrees.
		/// </summary>
		public virtual int Elevation
		{
			get { return elevation; }
			set { elevation = value; }
		}

		/// <summary>
		/// Depth of the gap between series of a 3-D chart, as a percent of a bar's width.
		/// </summary>
		public virtual int GapDepth
		{
			get { return gapDepth; }
			set { gapDepth = value; }
		}

		/// <summary>
		/// Gap between the bar clusters, as a percent of a bar's width.
		/// </summary>
		public virtual int GapWidth
		{
			get { return gapWidth; }
			set { gapWidth = value; }
		}

		public virtual int DepthPercent
		{
			get { return depthPercent; }
			set { depthPercent = value; }
		}

		public virtual int HeightPercent
		{
			get { return heightPercent; }
			set { heightPercent = value; }
		}

		public virtual bool AutoScaling
		{
			get { return autoScaling; }
			set { autoScaling = value; }
		}

		public virtual bool RightAngleAxes
		{
			get { return rightAngleAxes; }
			set { rightAngleAxes = value; }
		}

		public virtual bool IsLegendShown
		{
			get { return isLegendShown; }
			set { isLegendShown = value; }
		}

		public virtual bool IsDataTableShown
		{
			get { return isDataTableShown; }
			set { isDataTableShown = value; }
		}

		/// <summary>
		/// True when the plot area's rectangle is its inner one (without the tick labels).
		/// </summary>
		public virtual bool IsInnerMode
		{
			get { return isInnerMode; }
			set { isInnerMode = value; }
		}

		public virtual bool IsRectangularCornered
		{
			get { return isRectangularCornered; }
			set { isRectangularCornered = value; }
		}

		/// <summary>
		/// Position of an embedded chart within its parent chart, in pixels.
		/// </summary>
		public virtual int X
		{
			get { return x; }
			set { x = value; }
		}

		public virtual int Y
		{
			get { return y; }
			set { y = value; }
		}

		public int GetStyle()
		{
			return style;
		}

		public void SetStyle(int value)
		{
			style = value;
		}

		/// <summary>
		/// Name of the font used where the chart sets none.
		/// </summary>
		public string GetDefaults()
		{
			return defaultFontName;
		}

		public void SetDefaults(string value)
		{
			defaultFontName = value;
		}

		public virtual bool IsDate1904()
		{
			return date1904;
		}

		public void SetDate1904(bool value)
		{
			date1904 = value;
		}

		/// <summary>
		/// The workbook's number formats, used to format values, labels and dates.
		/// </summary>
		public Formatting4.LocaleFormatter GetNumberFormats()
		{
			return numberFormats;
		}

		public void SetNumberFormats(Formatting4.LocaleFormatter value)
		{
			numberFormats = value;
		}

		/// <summary>
		/// The workbook's palette when it differs from the default one, otherwise null.
		/// </summary>
		public Color[] GetPalette()
		{
			return palette;
		}

		public void ChangePalette(Color[] colors)
		{
			palette = colors;
		}

		public void SetWatermarkVisible(bool value)
		{
			watermarkVisible = value;
		}

		/// <summary>
		/// The charts embedded in this one, each a canvas placed at its X and Y.
		/// </summary>
		public ArrayList GetChildCharts()
		{
			return childCharts;
		}

		/// <summary>
		/// The context the canvas draws into, as last handed to it.
		/// </summary>
		public Graphics2.RenderContext GetSurface()
		{
			return surface;
		}

		public override void imethod_1(Graphics2.RenderContext context)
		{
			surface = context;
		}

		/// <summary>
		/// Size of the whole chart in pixels, from the chart area's frame.
		/// </summary>
		public Size GetSize()
		{
			bau.IChartElement frame = ChartArea;
			return new Size((int)frame.Width, (int)frame.Height);
		}

		public aar.ISeriesCollection NSeries
		{
			get { return GetCanvasSeries(); }
		}

		public bzs.IChartTitle Title
		{
			get { return GetCanvasTitle(); }
		}

		public auq.IChartLegend Legend
		{
			get { return GetCanvasLegend(); }
		}

		public aen.IChartDataTable ChartDataTable
		{
			get { return GetCanvasDataTable(); }
		}

		/// <summary>
		/// Frame of the whole chart.
		/// </summary>
		public bau.IChartElement ChartArea
		{
			get { return GetCanvasChartArea(); }
		}

		public bau.IChartElement PlotArea
		{
			get { return GetCanvasPlotArea(); }
		}

		public aru.IChartAxis CategoryAxis
		{
			get { return GetCanvasAxis(aci.AxisOrientation.Category); }
		}

		public aru.IChartAxis ValueAxis
		{
			get { return GetCanvasAxis(aci.AxisOrientation.Value); }
		}

		public aru.IChartAxis SeriesAxis
		{
			get { return GetCanvasAxis(aci.AxisOrientation.Series); }
		}

		public aru.IChartAxis GetSecondaryCategoryAxis()
		{
			return GetCanvasAxis(aci.AxisOrientation.SecondaryCategory);
		}

		public aru.IChartAxis GetSecondaryValueAxis()
		{
			return GetCanvasAxis(aci.AxisOrientation.SecondaryValue);
		}

		public iy.IFloor Floor
		{
			get { return GetCanvasFloor(); }
		}

		/// <summary>
		/// The walls as one: setting its format sets the side and back walls alike.
		/// </summary>
		public cai.IWall Walls
		{
			get { return GetCanvasWalls(); }
		}

		public cai.IWall GetSideWall()
		{
			return GetCanvasSideWall();
		}

		public cai.IWall GetBackWall()
		{
			return GetCanvasBackWall();
		}

		protected abstract aar.ISeriesCollection GetCanvasSeries();

		protected abstract bzs.IChartTitle GetCanvasTitle();

		protected abstract auq.IChartLegend GetCanvasLegend();

		protected abstract aen.IChartDataTable GetCanvasDataTable();

		protected abstract bau.IChartElement GetCanvasChartArea();

		protected abstract bau.IChartElement GetCanvasPlotArea();

		/// <summary>
		/// The axis of the given kind: category, value, their secondary ones, or the series axis.
		/// </summary>
		protected abstract aru.IChartAxis GetCanvasAxis(aci.AxisOrientation kind);

		protected abstract iy.IFloor GetCanvasFloor();

		protected abstract cai.IWall GetCanvasWalls();

		protected abstract cai.IWall GetCanvasSideWall();

		protected abstract cai.IWall GetCanvasBackWall();
	}
}
