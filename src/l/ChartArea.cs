using System;
using System.Drawing;

namespace l
{
	/// <summary>
	/// Legacy chart canvas: the chart area drawn by the legacy engine (Charting11.AxisScaleHelper
	/// and Charting.Layout.ChartLayoutHelper). It holds the chart's font, its series, axes, title,
	/// legend and data table, the frames of the chart and plot areas, the plot geometry, the pie
	/// layout sizes, and the layout state the engine keeps between its passes.
	/// </summary>
	internal class ChartArea : asc.ChartCanvas, IDisposable
	{
		/// <summary>
		/// The default palette of a workbook (56 colours); the automatic chart colours start at
		/// entry 24 for fills and entry 32 for lines.
		/// </summary>
		private static readonly int[] DefaultPalette = new int[] {
			0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
			0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0, 0x808080,
			0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF,
			0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF, 0x800080, 0x800000, 0x008080, 0x0000FF,
			0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99,
			0x3366FF, 0x33CCCC, 0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696,
			0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333 };

		private const int ChartColorStart = 16;

		private Font font;

		private Color fontColor;

		private bxy.BarFill chartFrame;

		private bxy.BarFill plotFrame;

		private wg.Extent plot;

		private wg.Extent walls;

		private wg.Extent floor;

		private App.Charting4.SeriesCollection series;

		private bgq.Axis primaryCategoryAxis;

		private bgq.Axis primaryValueAxis;

		private bgq.Axis secondaryCategoryAxis;

		private bgq.Axis secondaryValueAxis;

		private bgq.Axis seriesAxis;

		private api.TextCell title;

		private bc.Legend legend;

		private aey.ChartElement dataTable;

		private ShapeList shapes;

		private int primaryPieRadius;

		private int secondaryPieRadius;

		private int pieGap;

		private RectangleF innerPlot;

		private bool disposed;

		/// <summary>
		/// Plot rectangle taken from the plot area's manual layout.
		/// </summary>
		internal Rectangle yll;

		/// <summary>
		/// True when both value axes share the range in ylo and ylp and yln is laid out first.
		/// </summary>
		internal bool ylm;

		internal bgq.Axis yln;

		internal double ylo;

		internal double ylp;

		/// <summary>
		/// True once a full layout pass has set the tick mark positions.
		/// </summary>
		internal bool ylq;

		internal ChartArea(Font font, Color fontColor)
		{
			this.font = font;
			this.fontColor = fontColor.IsEmpty ? Color.Black : fontColor;
			chartFrame = new bxy.BarFill(this, this);
			plotFrame = new bxy.BarFill(this, this);
			plot = new wg.Extent(this);
			walls = new wg.Extent(this);
			floor = new wg.Extent(this);
			series = new App.Charting4.SeriesCollection(this);
			primaryCategoryAxis = new bgq.Axis(this, aci.AxisOrientation.Category);
			primaryValueAxis = new bgq.Axis(this, aci.AxisOrientation.Value);
			secondaryCategoryAxis = new bgq.Axis(this, aci.AxisOrientation.SecondaryCategory);
			secondaryValueAxis = new bgq.Axis(this, aci.AxisOrientation.SecondaryValue);
			seriesAxis = new bgq.Axis(this, aci.AxisOrientation.Series);
			title = new api.TextCell(this, this);
			legend = new bc.Legend(this);
			dataTable = new aey.ChartElement(this);
			shapes = new ShapeList();
		}

		internal Font Font
		{
			get
			{
				return font;
			}
		}

		internal Color FontColor
		{
			get
			{
				return fontColor;
			}
		}

		/// <summary>
		/// Width of the chart in pixels: the width set for the chart area's frame.
		/// </summary>
		internal int Width
		{
			get
			{
				return chartFrame.Width;
			}
		}

		internal int Height
		{
			get
			{
				return chartFrame.Height;
			}
		}

		/// <summary>
		/// The chart area frame again, as the legacy label painter reaches the chart-wide fill
		/// (DataLabelLayout.DrawTextWithRotation; the data table painter reads method_3()).
		/// </summary>
		internal bxy.BarFill GetDocument()
		{
			return chartFrame;
		}

		internal bxy.BarFill GetPlotArea()
		{
			return plotFrame;
		}

		/// <summary>
		/// The walls of a 3-D chart.
		/// </summary>
		internal wg.Extent GetWalls()
		{
			return walls;
		}

		internal App.Charting4.SeriesCollection GetSeriesCollection()
		{
			return series;
		}

		internal new App.Charting4.SeriesCollection NSeries
		{
			get
			{
				return series;
			}
		}

		internal bgq.Axis GetPrimaryCategoryAxis()
		{
			return primaryCategoryAxis;
		}

		internal bgq.Axis GetPrimaryAxis()
		{
			return primaryCategoryAxis;
		}

		internal bgq.Axis GetPrimaryValueAxis()
		{
			return primaryValueAxis;
		}

		internal new bgq.Axis GetSecondaryCategoryAxis()
		{
			return secondaryCategoryAxis;
		}

		internal bgq.Axis GetSecondaryAxis()
		{
			return secondaryCategoryAxis;
		}

		internal aru.IChartAxis imethod_3()
		{
			return secondaryCategoryAxis;
		}

		internal new bgq.Axis GetSecondaryValueAxis()
		{
			return secondaryValueAxis;
		}

		internal bgq.Axis GetSeriesAxis()
		{
			return seriesAxis;
		}

		internal api.TextCell GetTitle()
		{
			return title;
		}

		internal bc.Legend GetLegend()
		{
			return legend;
		}

		internal aey.ChartElement GetDataTable()
		{
			return dataTable;
		}

		internal new aey.ChartElement ChartDataTable
		{
			get
			{
				return dataTable;
			}
		}

		/// <summary>
		/// True for the 1904 date system.
		/// </summary>
		internal bool vmethod_0()
		{
			return IsDate1904();
		}

		/// <summary>
		/// The number formats values, labels and dates are formatted with.
		/// </summary>
		internal Formatting4.LocaleFormatter vmethod_2()
		{
			return GetNumberFormats();
		}

		internal Formatting4.LocaleFormatter GetNumberFormatInfo()
		{
			return GetNumberFormats();
		}

		internal Formatting4.LocaleFormatter GetFormulaContext()
		{
			return GetNumberFormats();
		}

		/// <summary>
		/// The context the chart is drawn into.
		/// </summary>
		internal Graphics2.RenderContext imethod_0()
		{
			return GetSurface();
		}

		internal Graphics2.RenderContext GetRenderContext()
		{
			return GetSurface();
		}

		/// <summary>
		/// The automatic chart colours, from the first chart fill colour of the palette; with a
		/// chart style's palette they start at the first chart line colour instead.
		/// </summary>
		internal ChartPalette GetPalette(bool stylePalette)
		{
			return new ChartPalette(Colors(), stylePalette ? ChartColorStart + 8 : ChartColorStart);
		}

		private Color[] Colors()
		{
			Color[] palette = base.GetPalette();
			if (palette != null && palette.Length > 0)
				return palette;
			Color[] colors = new Color[DefaultPalette.Length];
			for (int i = 0; i < colors.Length; i++)
				colors[i] = Color.FromArgb(255, Color.FromArgb(DefaultPalette[i]));
			return colors;
		}

		/// <summary>
		/// True for a 3-D chart type.
		/// </summary>
		internal bool IsSeriesIsolated()
		{
			switch (Type)
			{
				case Stacking.ChartType.Area3D:
				case Stacking.ChartType.Area3DStacked:
				case Stacking.ChartType.Area3D100PercentStacked:
				case Stacking.ChartType.Bar3DClustered:
				case Stacking.ChartType.Bar3DStacked:
				case Stacking.ChartType.Bar3D100PercentStacked:
				case Stacking.ChartType.Column3DClustered:
				case Stacking.ChartType.Column3DStacked:
				case Stacking.ChartType.Column3D100PercentStacked:
				case Stacking.ChartType.Column3D:
				case Stacking.ChartType.Line3D:
				case Stacking.ChartType.Surface3D:
					return true;
			}
			return false;
		}

		internal int GetPrimaryPieRadius()
		{
			return primaryPieRadius;
		}

		internal void SetPrimaryPieRadius(int value)
		{
			primaryPieRadius = value;
		}

		internal int GetSecondaryPieRadius()
		{
			return secondaryPieRadius;
		}

		internal void SetSecondaryPieRadius(int value)
		{
			secondaryPieRadius = value;
		}

		internal int GetPieGap()
		{
			return pieGap;
		}

		internal void SetPieGap(int value)
		{
			pieGap = value;
		}

		/// <summary>
		/// The inner plot rectangle of the last layout, rounded.
		/// </summary>
		internal Rectangle GetInnerPlot()
		{
			return Rectangle.Round(innerPlot);
		}

		internal void SetInnerPlot(RectangleF value)
		{
			innerPlot = value;
		}

		/// <summary>
		/// Sets the outer plot rectangle, which the plot frame is drawn in.
		/// </summary>
		internal void SetOuterPlot(Rectangle value)
		{
			plotFrame.yqb = value;
		}

		/// <summary>
		/// Lays the chart out without drawing it.
		/// </summary>
		internal void Calculate()
		{
			Charting11.AxisScaleHelper.ApplyLayout(this);
		}

		/// <summary>
		/// Draws the chart into the context handed over last: 3-D charts with their walls and
		/// floor through the layout helper, the others through the axis engine.
		/// </summary>
		public override void imethod_2()
		{
			if (IsSeriesIsolated())
				Charting.Layout.ChartLayoutHelper.RenderChart(this);
			else
				Charting11.AxisScaleHelper.DrawChart(this);
			// The drawing objects placed on the chart go over it, in the order they were added.
			foreach (Diagram.Shape shape in shapes)
			{
				shape.imethod_1(imethod_0());
				shape.imethod_2();
			}
		}

		/// <summary>
		/// The drawing objects placed on the chart (the exporter adds them with their bounds in
		/// chart pixels).
		/// </summary>
		internal ShapeList GetShapes()
		{
			return shapes;
		}

		protected override aar.ISeriesCollection GetCanvasSeries()
		{
			return series;
		}

		protected override bzs.IChartTitle GetCanvasTitle()
		{
			return title;
		}

		protected override auq.IChartLegend GetCanvasLegend()
		{
			return legend;
		}

		protected override aen.IChartDataTable GetCanvasDataTable()
		{
			return dataTable;
		}

		protected override bau.IChartElement GetCanvasChartArea()
		{
			return chartFrame;
		}

		protected override bau.IChartElement GetCanvasPlotArea()
		{
			return plotFrame;
		}

		protected override aru.IChartAxis GetCanvasAxis(aci.AxisOrientation kind)
		{
			switch (kind)
			{
				case aci.AxisOrientation.Category:
					return primaryCategoryAxis;
				case aci.AxisOrientation.Value:
					return primaryValueAxis;
				case aci.AxisOrientation.SecondaryCategory:
					return secondaryCategoryAxis;
				case aci.AxisOrientation.SecondaryValue:
					return secondaryValueAxis;
			}
			return seriesAxis;
		}

		protected override iy.IFloor GetCanvasFloor()
		{
			return floor;
		}

		protected override cai.IWall GetCanvasWalls()
		{
			return walls;
		}

		protected override cai.IWall GetCanvasSideWall()
		{
			return walls;
		}

		protected override cai.IWall GetCanvasBackWall()
		{
			return walls;
		}

		// The renderers that use readable names call these; each gives what the member named in
		// its comment gives.

		/// <summary>
		/// method_1.
		/// </summary>
		internal bgq.Axis GetCategoryAxis()
		{
			return primaryCategoryAxis;
		}

		/// <summary>
		/// method_9.
		/// </summary>
		internal bgq.Axis GetValueAxis()
		{
			return primaryValueAxis;
		}

		/// <summary>
		/// vmethod_2.
		/// </summary>
		internal Formatting4.LocaleFormatter GetFormatter()
		{
			return GetNumberFormats();
		}

		/// <summary>
		/// vmethod_0.
		/// </summary>
		internal bool Uses1904DateSystem()
		{
			return IsDate1904();
		}

		internal bool UsesDate1904()
		{
			return IsDate1904();
		}

		internal Formatting4.LocaleFormatter GetNumberFormatContext()
		{
			return GetNumberFormats();
		}

		internal bool UsesDateCategories()
		{
			return IsDate1904();
		}

		/// <summary>
		/// True when the plot area is placed by hand.
		/// </summary>
		internal bool HasManualLayout()
		{
			return !plotFrame.imethod_3();
		}

		/// <summary>
		/// method_8.
		/// </summary>
		internal bxy.BarFill GetInnerPlotArea()
		{
			return plotFrame;
		}

		/// <summary>
		/// method_13.
		/// </summary>
		internal wg.Extent GetPlotLayout()
		{
			return plot;
		}

		/// <summary>
		/// method_7.
		/// </summary>
		internal App.Charting4.SeriesCollection GetCategoryData()
		{
			return series;
		}

		~ChartArea()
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
					chartFrame.Dispose();
					plotFrame.Dispose();
					primaryCategoryAxis.Dispose();
					primaryValueAxis.Dispose();
					secondaryCategoryAxis.Dispose();
					secondaryValueAxis.Dispose();
					seriesAxis.Dispose();
					legend.Dispose();
				}
				disposed = true;
			}
		}
	}

	/// <summary>
	/// The drawing objects placed on a legacy chart, in drawing order.
	/// </summary>
	internal class ShapeList : System.Collections.CollectionBase
	{
		/// <summary>
		/// Adds a shape of the kind and returns it, so its properties can be copied in.
		/// </summary>
		internal Diagram.Shape Add(cmo.ShapeKind kind)
		{
			Diagram.Shape shape = new Diagram.Shape(kind);
			InnerList.Add(shape);
			return shape;
		}

		internal Diagram.Shape this[int index]
		{
			get { return (Diagram.Shape)InnerList[index]; }
		}
	}

	/// <summary>
	/// The automatic colours of a legacy chart: entries of a palette from a start entry on,
	/// wrapping around at its end.
	/// </summary>
	internal class ChartPalette
	{
		private Color[] colors;

		private int start;

		internal ChartPalette(Color[] colors, int start)
		{
			this.colors = colors;
			this.start = start;
		}

		/// <summary>
		/// The colour of the given automatic index.
		/// </summary>
		internal Color GetColor(int index)
		{
			if (index < 0)
				index = -index;
			return colors[(start + index) % colors.Length];
		}
	}
}
