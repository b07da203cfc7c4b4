using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ChartModel2
{
	/// <summary>
	/// The modern chart canvas: the chart the image exporter fills from a chart model and the
	/// modern renderers lay out and draw. It holds the series, the five axes (primary and
	/// secondary category and value axes, and the series axis of 3-D charts), title, legend, data
	/// table, walls and floor, the frames of the chart and the plot area, the plot geometry, and
	/// the values the layout works out (the inner plot rectangle aahi to aahl, pie radii, the
	/// scale shared by both value axes).
	/// </summary>
	internal class ChartArea : asc.ChartCanvas, IDisposable
	{
		private Font font;

		private Color fontColor;

		private SeriesList.SeriesCollection series;

		private Charting18.Axis primaryCategoryAxis;

		private Charting18.Axis primaryValueAxis;

		private Charting18.Axis secondaryCategoryAxis;

		private Charting18.Axis secondaryValueAxis;

		private Charting18.Axis seriesAxis;

		private gf.ChartTitle title;

		private of.Legend legend;

		private aky.ChartPanel dataTable;

		private nf.BarFillStyle chartFrame;

		private nf.BarFillStyle plotFrame;

		private nf.BarFillStyle backWall;

		private nf.BarFillStyle sideWall;

		private nf.BarFillStyle floor;

		private ayc.AxisLayout plotLayout;

		private ChartStyle chartStyle;

		private ShapeList shapes;

		private bool antiAlias = true;

		private bool innerPlotAreaSet;

		private int mainPieRadius;

		private int secondPlotRadius;

		private int pieGap;

		private float depthRatio = 1f;

		private RectangleF plotRectangle;

		private bool disposed;

		/// <summary>
		/// Left edge of the inner plot rectangle, set by SetInnerPlotRectangle and moved by the layout.
		/// </summary>
		internal int aahi;

		/// <summary>
		/// Top edge of the inner plot rectangle.
		/// </summary>
		internal int aahj;

		/// <summary>
		/// Width of the inner plot rectangle.
		/// </summary>
		internal int aahk;

		/// <summary>
		/// Height of the inner plot rectangle.
		/// </summary>
		internal int aahl;

		/// <summary>
		/// True when both value axes were given one shared scale (aahf).
		/// </summary>
		internal bool aahe;

		/// <summary>
		/// The axis whose scale both value axes share.
		/// </summary>
		internal Charting18.Axis aahf;

		/// <summary>
		/// Lower end of the shared value range.
		/// </summary>
		internal double aahg;

		/// <summary>
		/// Upper end of the shared value range.
		/// </summary>
		internal double aahh;

		/// <summary>
		/// True once the layout has placed the data labels.
		/// </summary>
		internal bool aahm;

		/// <summary>
		/// True once the layout has run, so painting does not lay the chart out again.
		/// </summary>
		internal bool isInitialized;

		/// <summary>
		/// True when the value axes take the scale of sharedValueAxis.
		/// </summary>
		internal bool useSharedValueAxis;

		internal Charting18.Axis sharedValueAxis;

		internal ChartArea(Font font, Color fontColor)
		{
			this.font = font == null ? new Font(FontFamily.GenericSansSerif, 10f) : font;
			this.fontColor = fontColor.IsEmpty ? Color.Black : fontColor;
			series = new SeriesList.SeriesCollection(this);
			chartFrame = new nf.BarFillStyle(this, this);
			plotFrame = new nf.BarFillStyle(this, this);
			chartFrame.GetFill().Formatting = cit.TextFormatting2.Automatic;
			chartFrame.GetFill().ForegroundColor = Color.White;
			chartFrame.GetBorder().Formatting = cit.TextFormatting2.Automatic;
			backWall = new nf.BarFillStyle(this, this);
			sideWall = new nf.BarFillStyle(this, this);
			floor = new nf.BarFillStyle(this, this);
			plotLayout = new ayc.AxisLayout(this);
			primaryCategoryAxis = new Charting18.Axis(this, aci.AxisOrientation.Category);
			primaryValueAxis = new Charting18.Axis(this, aci.AxisOrientation.Value);
			secondaryCategoryAxis = new Charting18.Axis(this, aci.AxisOrientation.SecondaryCategory);
			secondaryValueAxis = new Charting18.Axis(this, aci.AxisOrientation.SecondaryValue);
			seriesAxis = new Charting18.Axis(this, aci.AxisOrientation.Series);
			secondaryCategoryAxis.IsVisible = false;
			secondaryValueAxis.IsVisible = false;
			title = new gf.ChartTitle(this, this);
			title.GetFrameStyle().Font = new Font(this.font.FontFamily, this.font.Size * 1.2f, FontStyle.Bold);
			legend = new of.Legend(this);
			dataTable = new aky.ChartPanel(this);
			chartStyle = new ChartStyle(this);
			shapes = new ShapeList();
		}

		internal Font Font
		{
			get { return font; }
			set { font = value; }
		}

		internal Color FontColor
		{
			get { return fontColor; }
			set { fontColor = value; }
		}

		/// <summary>
		/// Width of the whole chart in pixels, from the chart area's frame.
		/// </summary>
		internal int Width
		{
			get { return chartFrame.Width; }
		}

		internal int Height
		{
			get { return chartFrame.Height; }
		}

		/// <summary>
		/// The rectangle of the whole chart.
		/// </summary>
		internal Rectangle GetChartBounds()
		{
			return new Rectangle(0, 0, Width, Height);
		}

		/// <summary>
		/// Moves a rectangle back inside the chart where it sticks out.
		/// </summary>
		internal void MoveInsideChart(ref RectangleF rect)
		{
			if (rect.Right > Width)
				rect.X = Width - rect.Width;
			if (rect.Bottom > Height)
				rect.Y = Height - rect.Height;
			if (rect.X < 0)
				rect.X = 0;
			if (rect.Y < 0)
				rect.Y = 0;
		}

		internal void ClampToArea(ref RectangleF rect)
		{
			MoveInsideChart(ref rect);
		}

		/// <summary>
		/// Sets the inner plot rectangle.
		/// </summary>
		internal void SetInnerPlotRectangle(int x, int y, int width, int height)
		{
			aahi = x;
			aahj = y;
			aahk = width;
			aahl = height;
		}

		internal SeriesList.SeriesCollection GetSeriesCollection()
		{
			return series;
		}

		internal SeriesList.SeriesCollection GetSeries()
		{
			return series;
		}

		internal SeriesList.SeriesCollection GetCategoryData()
		{
			return series;
		}

		internal SeriesList.SeriesCollection GetCategories()
		{
			return series;
		}

		internal new SeriesList.SeriesCollection NSeries
		{
			get { return series; }
		}

		internal Charting18.Axis GetCategoryAxis()
		{
			return primaryCategoryAxis;
		}

		internal Charting18.Axis GetPrimaryCategoryAxis()
		{
			return primaryCategoryAxis;
		}

		internal Charting18.Axis GetValueAxis()
		{
			return primaryValueAxis;
		}

		internal Charting18.Axis GetPrimaryValueAxis()
		{
			return primaryValueAxis;
		}

		internal new Charting18.Axis GetSecondaryCategoryAxis()
		{
			return secondaryCategoryAxis;
		}

		/// <summary>
		/// The secondary category axis as the chart builder sees it.
		/// </summary>
		internal aru.IChartAxis imethod_3()
		{
			return secondaryCategoryAxis;
		}

		internal new Charting18.Axis GetSecondaryValueAxis()
		{
			return secondaryValueAxis;
		}

		internal Charting18.Axis GetSeriesAxis()
		{
			return seriesAxis;
		}

		internal gf.ChartTitle GetTitle()
		{
			return title;
		}

		internal of.Legend GetLegend()
		{
			return legend;
		}

		internal aky.ChartPanel GetDataTable()
		{
			return dataTable;
		}

		internal new aky.ChartPanel ChartDataTable
		{
			get { return dataTable; }
		}

		internal nf.BarFillStyle GetFrame()
		{
			return chartFrame;
		}

		internal nf.BarFillStyle GetFormat()
		{
			return chartFrame;
		}

		internal new nf.BarFillStyle PlotArea
		{
			get { return plotFrame; }
		}

		internal nf.BarFillStyle GetLayout()
		{
			return plotFrame;
		}

		internal ayc.AxisLayout GetAxisLayout()
		{
			return plotLayout;
		}

		internal ayc.AxisLayout GetPlotArea()
		{
			return plotLayout;
		}

		internal ayc.AxisLayout GetPlotBounds()
		{
			return plotLayout;
		}

		internal ayc.AxisLayout GetWallSettings()
		{
			return plotLayout;
		}

		internal nf.BarFillStyle GetBackWall()
		{
			return backWall;
		}

		internal nf.BarFillStyle GetSideWall()
		{
			return sideWall;
		}

		internal nf.BarFillStyle GetFloor()
		{
			return floor;
		}

		internal new ChartStyle GetStyle()
		{
			return chartStyle;
		}

		/// <summary>
		/// Number of the chart style (1 to 48).
		/// </summary>
		internal int imethod_7()
		{
			return base.GetStyle();
		}

		internal int GetStyleIndex()
		{
			return base.GetStyle();
		}

		internal Graphics2.RenderContext imethod_0()
		{
			return GetSurface();
		}

		internal Graphics2.RenderContext GetRenderContext()
		{
			return GetSurface();
		}

		internal Graphics2.RenderContext GetGraphics()
		{
			return GetSurface();
		}

		/// <summary>
		/// True when dates are serial numbers of the 1900 date system.
		/// </summary>
		internal bool Uses1900DateSystem()
		{
			return !IsDate1904();
		}

		internal bool UsesOADate()
		{
			return !IsDate1904();
		}

		internal bool Uses1904DateSystem()
		{
			return IsDate1904();
		}

		/// <summary>
		/// The chart's text style: the frame of the chart area, whose font the texts default to.
		/// </summary>
		internal nf.BarFillStyle GetTextStyle()
		{
			return chartFrame;
		}

		/// <summary>
		/// The number formats values, labels and dates are formatted with.
		/// </summary>
		internal Formatting4.LocaleFormatter GetLocaleFormatter()
		{
			return GetNumberFormats();
		}

		internal Formatting4.LocaleFormatter GetFormatProvider()
		{
			return GetNumberFormats();
		}

		internal Formatting4.LocaleFormatter GetWorkbook()
		{
			return GetNumberFormats();
		}

		internal Formatting4.LocaleFormatter GetFormatSettings()
		{
			return GetNumberFormats();
		}

		internal Formatting4.LocaleFormatter GetFormatContext()
		{
			return GetNumberFormats();
		}

		internal Formatting4.LocaleFormatter GetLabelContext()
		{
			return GetNumberFormats();
		}

		/// <summary>
		/// True when text on the chart is drawn antialiased.
		/// </summary>
		internal bool UseAntiAlias()
		{
			return antiAlias;
		}

		/// <summary>
		/// True for 3-D chart types, whose series lie behind one another so each draws only its
		/// own lines, up/down bars and labels.
		/// </summary>
		internal bool Is3DChart()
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

		/// <summary>
		/// True for area chart types.
		/// </summary>
		internal bool IsAreaChart()
		{
			switch (Type)
			{
				case Stacking.ChartType.Area:
				case Stacking.ChartType.AreaStacked:
				case Stacking.ChartType.Area100PercentStacked:
				case Stacking.ChartType.Area3D:
				case Stacking.ChartType.Area3DStacked:
				case Stacking.ChartType.Area3D100PercentStacked:
					return true;
			}
			return false;
		}

		/// <summary>
		/// True when the inner plot rectangle was set by hand.
		/// </summary>
		internal bool IsInnerPlotAreaSet()
		{
			return innerPlotAreaSet;
		}

		/// <summary>
		/// Sets the plot rectangle by hand.
		/// </summary>
		internal void SetPlotRectangle(RectangleF value)
		{
			plotRectangle = value;
			innerPlotAreaSet = true;
		}

		internal int GetMainPieRadius()
		{
			return mainPieRadius;
		}

		internal void SetMainPieRadius(int value)
		{
			mainPieRadius = value;
		}

		internal int GetSecondPlotSize()
		{
			return secondPlotRadius;
		}

		internal void SetSecondPlotSize(int value)
		{
			secondPlotRadius = value;
		}

		internal int GetPlotGap()
		{
			return pieGap;
		}

		internal void SetPlotGap(int value)
		{
			pieGap = value;
		}

		/// <summary>
		/// Depth of a 3-D pie as a share of its width.
		/// </summary>
		internal float GetDepthRatio()
		{
			return depthRatio;
		}

		internal void SetDepthRatio(float value)
		{
			depthRatio = value;
		}

		/// <summary>
		/// Drawing objects placed on the chart.
		/// </summary>
		internal ShapeList GetShapes()
		{
			return shapes;
		}

		/// <summary>
		/// Lays the chart out without drawing it.
		/// </summary>
		internal void Calculate()
		{
			if (Is3DChart())
				Charting23.ChartRenderer.LayoutElements(this);
			else
				Charting6.AxisHelper.LayoutChart(this);
			isInitialized = true;
		}

		/// <summary>
		/// Draws the chart into the context handed over last: 3-D charts with their walls and
		/// floor through the chart renderer, the others through the axis engine.
		/// </summary>
		public override void imethod_2()
		{
			if (Is3DChart())
				Charting23.ChartRenderer.RenderChart(this);
			else
				Charting6.AxisHelper.PaintChart(this);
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
			return backWall;
		}

		protected override cai.IWall GetCanvasSideWall()
		{
			return sideWall;
		}

		protected override cai.IWall GetCanvasBackWall()
		{
			return backWall;
		}

		/// <summary>
		/// Draws text turned by rotation degrees, aligned in the rectangle.
		/// </summary>
		internal static void DrawText(Graphics2.RenderContext context, string text, Font font, Color color, Rectangle rect, int rotation, alf.TextAlignment horizontal, alf.TextAlignment vertical)
		{
			if (context == null || font == null || text == null || text.Length == 0)
				return;
			using (StringFormat format = new StringFormat())
			using (Brush brush = new SolidBrush(color))
			{
				format.Alignment = ced.TextMeasurer.ToStringAlignment(horizontal);
				format.LineAlignment = ced.TextMeasurer.ToStringAlignment(vertical);
				if (rotation == 0 || rotation == 255)
				{
					context.DrawString(text, font, brush, (RectangleF)rect, format);
					return;
				}
				float centerX = rect.X + rect.Width / 2f;
				float centerY = rect.Y + rect.Height / 2f;
				System.Drawing.Drawing2D.GraphicsState state = context.SaveState();
				context.TranslateTransform(centerX, centerY);
				context.RotateTransform(-rotation);
				bool upright = Math.Abs(rotation) > 45;
				float width = upright ? rect.Height : rect.Width;
				float height = upright ? rect.Width : rect.Height;
				context.DrawString(text, font, brush, new RectangleF(-width / 2f, -height / 2f, width, height), format);
				context.RestoreState(state);
			}
		}

		public void Dispose()
		{
			if (disposed)
				return;
			disposed = true;
			foreach (SeriesModel.Series2 item in series)
				item.Dispose();
			primaryCategoryAxis.Dispose();
			primaryValueAxis.Dispose();
			secondaryCategoryAxis.Dispose();
			secondaryValueAxis.Dispose();
			seriesAxis.Dispose();
			title.Dispose();
			legend.Dispose();
			dataTable.Dispose();
			chartFrame.Dispose();
			plotFrame.Dispose();
			backWall.Dispose();
			sideWall.Dispose();
			floor.Dispose();
		}

		/// <summary>
		/// The drawing objects placed on a chart, in drawing order.
		/// </summary>
		internal class ShapeList : CollectionBase
		{
			/// <summary>
			/// Adds a shape of the kind and returns it, so its properties can be copied in.
			/// </summary>
			internal Diagramming.DiagramShape Add(caw.ShapeType kind)
			{
				Diagramming.DiagramShape shape = new Diagramming.DiagramShape(kind);
				InnerList.Add(shape);
				return shape;
			}

			internal Diagramming.DiagramShape this[int index]
			{
				get { return (Diagramming.DiagramShape)InnerList[index]; }
			}
		}
	}

	/// <summary>
	/// The style of a modern chart canvas: its number and the palette its series colours come
	/// from.
	/// </summary>
	internal class ChartStyle
	{
		private ChartArea area;

		private ChartPalette palette;

		internal ChartStyle(ChartArea area)
		{
			this.area = area;
			palette = new ChartPalette(area);
		}

		internal ChartPalette GetPalette()
		{
			return palette;
		}
	}

	/// <summary>
	/// Colours of a modern chart canvas: the series colours a chart style gives (style 1 grays,
	/// style 2 the workbook's accent colours, 3 to 8 shades of one accent; the styles from 9 on
	/// repeat this sequence), named colours, and lighter or darker tones of a colour.
	/// </summary>
	internal class ChartPalette
	{
		private static readonly int[] Accents = new int[] { 0x4F81BD, 0xC0504D, 0x9BBB59, 0x8064A2, 0x4BACC6, 0xF79646 };

		private ChartArea area;

		internal ChartPalette(ChartArea area)
		{
			this.area = area;
		}

		/// <summary>
		/// The first count series colours of the style. A workbook palette set on the chart takes
		/// the place of the accent colours.
		/// </summary>
		internal Color[] GetColors(int style, int count)
		{
			if (count < 0)
				count = 0;
			Color[] colors = new Color[count];
			Color[] accents = GetAccents();
			int kind = style <= 0 ? 2 : (style - 1) % 8 + 1;
			for (int i = 0; i < count; i++)
			{
				int round = i / accents.Length;
				Color color;
				if (kind == 1)
					color = Shade(Color.FromArgb(0x80, 0x80, 0x80), i, count);
				else if (kind == 2)
					color = accents[i % accents.Length];
				else
					color = Shade(accents[(kind - 3) % accents.Length], i, count);
				// Later rounds of the accents come darker, then lighter.
				if (kind == 2 && round > 0)
					color = round % 2 == 1 ? GetDarkerColor(color, 0.75) : GetLighterColor(color, 0.6);
				colors[i] = color;
			}
			return colors;
		}

		private Color[] GetAccents()
		{
			Color[] palette = area.GetPalette();
			// The series colours of a workbook palette start at entry 24 (the chart fills).
			if (palette != null && palette.Length >= 30)
			{
				Color[] colors = new Color[6];
				for (int i = 0; i < colors.Length; i++)
					colors[i] = Color.FromArgb(255, palette[24 + i]);
				return colors;
			}
			Color[] accents = new Color[Accents.Length];
			for (int i = 0; i < accents.Length; i++)
				accents[i] = Color.FromArgb(255, Color.FromArgb(Accents[i]));
			return accents;
		}

		/// <summary>
		/// Tone index of count tones of one colour, from dark to light.
		/// </summary>
		private Color Shade(Color color, int index, int count)
		{
			if (count <= 1)
				return color;
			double position = (double)index / (count - 1);
			if (position < 0.5)
				return GetDarkerColor(color, 0.5 + position);
			return GetLighterColor(color, 1.0 - (position - 0.5));
		}

		/// <summary>
		/// A colour by name; an empty or unknown name gives no colour.
		/// </summary>
		internal Color GetNamedColor(string name)
		{
			if (name == null || name.Length == 0)
				return Color.Empty;
			Color color = Color.FromName(name);
			return color.IsKnownColor ? color : Color.Empty;
		}

		/// <summary>
		/// A lighter tone: keeps factor of the colour and mixes in white for the rest.
		/// </summary>
		internal Color GetLighterColor(Color color, double factor)
		{
			return Color.FromArgb(color.A, Mix(color.R, 255, factor), Mix(color.G, 255, factor), Mix(color.B, 255, factor));
		}

		/// <summary>
		/// A darker tone: keeps factor of the colour and mixes in black for the rest.
		/// </summary>
		internal Color GetDarkerColor(Color color, double factor)
		{
			return Color.FromArgb(color.A, Mix(color.R, 0, factor), Mix(color.G, 0, factor), Mix(color.B, 0, factor));
		}

		private static int Mix(int value, int target, double factor)
		{
			int result = (int)Math.Round(value * factor + target * (1.0 - factor));
			if (result < 0)
				return 0;
			return result > 255 ? 255 : result;
		}
	}
}
