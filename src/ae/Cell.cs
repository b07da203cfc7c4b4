using System.Drawing;

namespace ae {
	/// <summary>
	/// One series of a chart: its data references (values, categories, bubble sizes), its name,
	/// the chart group it is plotted in, its format (line, area, marker, explosion, smoothing),
	/// its data labels, its per-point formats, its trendlines and error bars. The group settings
	/// (gap width, drop lines, up and down bars ...) are read through the series from its group.
	/// </summary>
	public class Cell {
		private Runtime2.Workbook2 workbook;
		private Spreadsheet7.CellCollection owner;
		private int index;
		private App.Shapes3.ShapeModel group;
		private ckw.ActionCode chartType;
		private wt.ControlEntry values;
		private wt.ControlEntry categories;
		private wt.ControlEntry bubbleSizes;
		private object nameData;
		private int formatIndex;
		private int gap;
		private Entities.State.EntityState state;
		private bmj.ConditionalRule dataLabels;
		private App.Collections3.IndexedEntryList points;
		private SeriesCollections.SeriesCollection trendlines;
		private ChartDataSources.ChartDataSource xErrorBar;
		private ChartDataSources.ChartDataSource yErrorBar;
		private Formatting7.ShapeFormat shapeFormat;

		/// <summary>
		/// The text cached for a name given by a formula.
		/// </summary>
		internal string sdl;

		/// <summary>
		/// The number format index of the values, as the series reference record gives it.
		/// </summary>
		internal int valuesFormatIndex;

		/// <summary>
		/// Attributes of the series kept from the file it was read from.
		/// </summary>
		internal aos.AttributeBag sdh = new aos.AttributeBag();

		internal Cell(Runtime2.Workbook2 workbook, Spreadsheet7.CellCollection owner, int index) {
			this.workbook = workbook;
			this.owner = owner;
			this.index = index;
			this.formatIndex = index;
		}

		// ---- owners ----

		/// <summary>
		/// The series collection of the chart.
		/// </summary>
		internal Spreadsheet7.CellCollection GetSeriesCollection() => owner;

		internal bpr.ChartModel2 GetChart() => owner.GetWorksheet();

		internal Runtime2.Workbook2 GetSourceKind() => workbook;

		/// <summary>
		/// The sheet the chart is on (the sheet references are relative to).
		/// </summary>
		internal Spreadsheet3.Sheet GetSourceContext() => GetChart().Sheet;

		internal int GetIndex() => index;

		internal void SetIndex(int value) {
			index = value;
		}

		/// <summary>
		/// The position of the series in the chart's series collection.
		/// </summary>
		internal int GetPlotOrder() => ((System.Collections.IList)owner).IndexOf(this);

		/// <summary>
		/// The index used to pick the series' automatic colours.
		/// </summary>
		internal int GetFormatIndex() => formatIndex;

		internal void SetFormatIndex(int value) {
			formatIndex = value;
		}

		// ---- chart group and type ----

		/// <summary>
		/// The chart group the series is plotted in (the chart's first group until one is set).
		/// </summary>
		internal App.Shapes3.ShapeModel GetGroup() {
			if (group == null)
				group = GetChart().chartGroups.GetOrCreate(0);
			return group;
		}

		internal App.Shapes3.ShapeModel GetShapeModel() => GetGroup();

		internal App.Shapes3.ShapeModel GetDefaults() => GetGroup();

		internal void SetGroup(App.Shapes3.ShapeModel value) {
			group = value;
		}

		internal int GetGroupIndex() => ((System.Collections.IList)GetChart().chartGroups).IndexOf(GetGroup());

		internal ckw.ActionCode GetChartType() => chartType;

		internal ckw.ActionCode GetActionCode() => chartType;

		internal void SetChartType(ckw.ActionCode value) {
			chartType = value;
		}

		internal void SetActionCode(ckw.ActionCode value) => SetChartType(value);

		/// <summary>
		/// Takes the chart type of the series' group.
		/// </summary>
		internal void SetChartTypeFromGroup() {
			chartType = GetGroup().Kind;
		}

		/// <summary>
		/// True when the series is plotted on the secondary axes.
		/// </summary>
		internal bool IsSecondary() => GetGroup().Visible;

		/// <summary>
		/// True when the series is plotted (it has values).
		/// </summary>
		internal bool IsPlotted() => values != null;

		// ---- data ----

		internal wt.ControlEntry GetValues() => values;

		internal wt.ControlEntry GetValueRange() => values;

		internal void SetValues(wt.ControlEntry value) {
			values = value;
		}

		/// <summary>
		/// Sets the values from a formula text.
		/// </summary>
		internal void SetValuesFormula(string formula) {
			values = formula == null ? null : Factories.RendererFactory.CreateNamedRenderer(workbook, GetSourceContext(), formula);
		}

		/// <summary>
		/// The values formula as text ("" without values).
		/// </summary>
		internal string GetValuesFormula() => values == null ? "" : values.imethod_9();

		internal wt.ControlEntry GetCategories() => categories;

		internal wt.ControlEntry GetCategoryRange() => categories;

		internal void SetCategories(wt.ControlEntry value) {
			categories = value;
		}

		/// <summary>
		/// The categories formula as text ("" without categories).
		/// </summary>
		internal string GetCategoriesFormula() => categories == null ? "" : categories.imethod_9();

		internal void SetCategoriesFormula(string formula) {
			categories = formula == null || formula == "" ? null : Factories.RendererFactory.CreateNamedRenderer(workbook, GetSourceContext(), formula);
		}

		internal wt.ControlEntry GetBubbleSizes() => bubbleSizes;

		internal wt.ControlEntry GetBubbleRange() => bubbleSizes;

		internal void SetBubbleSizes(wt.ControlEntry value) {
			bubbleSizes = value;
		}

		// ---- name ----

		internal object GetNameData() => nameData;

		internal void SetNameData(string text) {
			nameData = text;
		}

		internal void SetNameData(byte[] formula) {
			nameData = formula;
		}

		/// <summary>
		/// Sets the name from a text: a reference ("=Sheet1!A1") becomes a formula, anything else
		/// the literal name.
		/// </summary>
		internal void SetName(string text) {
			if (text != null && text.StartsWith("=")) {
				wt.ControlEntry entry = Factories.RendererFactory.CreateNamedRenderer(workbook, GetSourceContext(), text);
				nameData = entry.imethod_4();
			}
			else
				nameData = text;
		}

		internal string cachedName {
			get { return sdl; }
			set { sdl = value; }
		}

		/// <summary>
		/// The name as text: the literal name, or the formula's text.
		/// </summary>
		internal string GetName() {
			if (nameData is string)
				return (string)nameData;
			if (nameData is byte[]) {
				wt.ControlEntry entry = Factories.RendererFactory.CreateRenderer(workbook, GetSourceContext());
				entry.Load((byte[])nameData);
				return entry.Values;
			}
			return null;
		}

		// ---- format ----

		/// <summary>
		/// The format of the series, created on first use.
		/// </summary>
		internal Entities.State.EntityState GetState() {
			if (state == null)
				state = new Entities.State.EntityState(this);
			return state;
		}

		internal Entities.State.EntityState PeekState() => state;

		internal void SetState(Entities.State.EntityState value) {
			state = value;
		}

		/// <summary>
		/// The line format.
		/// </summary>
		internal pi.AreaFormatSource LineFormat => GetState().GetAppearance();

		internal pi.AreaFormatSource GetLine() => LineFormat;

		internal pi.AreaFormatSource GetAltLine() => LineFormat;

		internal pi.AreaFormatSource PeekLine() => state == null ? null : state.PeekAppearance();

		internal pi.AreaFormatSource PeekAltLine() => PeekLine();

		internal pi.AreaFormatSource GetAreaFormat() => PeekLine();

		/// <summary>
		/// The area format.
		/// </summary>
		internal chw.AxisLabelStyle GetArea() => GetState().GetModel();

		internal chw.AxisLabelStyle PeekArea() => state == null ? null : state.PeekModel();

		internal chw.AxisLabelStyle GetLabelStyle() => PeekArea();

		/// <summary>
		/// The marker format.
		/// </summary>
		internal ui.CellFormat GetMarker() => GetState().GetInventory();

		internal ui.CellFormat PeekMarker() => state == null ? null : state.PeekInventory();

		internal ui.CellFormat GetCellFormat() => PeekMarker();

		/// <summary>
		/// True when the markers are filled.
		/// </summary>
		internal bool IsMarkerFilled() => GetMarker().GetFillMode() != bzr.FillMode2.None;

		/// <summary>
		/// The marker style, foreground and background colours of the series.
		/// </summary>
		internal fr.BorderStyle2 MarkerStyle {
			get { return GetMarker().GetStyleKind(); }
			set { GetMarker().SetStyleKind(value); }
		}

		internal Color MarkerForegroundColor {
			get { return GetMarker().GetTextColor(); }
			set { GetMarker().SetTextColor(value); }
		}

		internal Color MarkerBackgroundColor {
			get { return GetMarker().GetFillColor(); }
			set { GetMarker().SetFillColor(value); }
		}

		/// <summary>
		/// The explosion of pie slices in percent of the radius (0 when none was set).
		/// </summary>
		internal int GetExplosionPercent() => state == null || state.PeekMovement() == null ? 0 : state.PeekMovement().GetDepth();

		internal double GetExplosion() => GetExplosionPercent();

		internal bool IsExplosionDefault() => state == null || state.PeekMovement() == null;

		/// <summary>
		/// The bar shape.
		/// </summary>
		internal cfu.CfuKind GetDirectionFlags() => state == null ? (cfu.CfuKind)0 : state.GetFacing();

		internal cfu.CfuKind GetBarShape() => GetDirectionFlags();

		internal cfu.CfuKind GetActionFlags() => GetDirectionFlags();

		/// <summary>
		/// Smoothed line.
		/// </summary>
		internal bool IsStacked() => state != null && state.IsHidden();

		internal bool IsSmooth() => IsStacked();

		/// <summary>
		/// 3-D bubbles.
		/// </summary>
		internal bool IsPercent() => state != null && state.IsSpawned();

		/// <summary>
		/// Shadow.
		/// </summary>
		internal bool HasShadow() => state != null && state.IsMounted();

		internal bool IsShadowed() => HasShadow();

		/// <summary>
		/// True unless the area of the series is turned off.
		/// </summary>
		internal bool IsFilled() => PeekArea() == null || PeekArea().GetFillMode() != bzr.FillMode2.None;

		internal void SetFilled(bool value) {
			if (!value)
				GetArea().SetFillMode(bzr.FillMode2.None);
			else if (PeekArea() != null && PeekArea().GetFillMode() == bzr.FillMode2.None)
				GetArea().SetFillMode(bzr.FillMode2.Automatic);
		}

		/// <summary>
		/// The shape format (of the xlsx chart parts), created on first use.
		/// </summary>
		internal Formatting7.ShapeFormat GetShapeFormat() {
			if (shapeFormat == null)
				shapeFormat = new Formatting7.ShapeFormat(GetChart(), this, avz.AnnotationSlot.Cell);
			return shapeFormat;
		}

		internal Formatting7.ShapeFormat PeekShapeFormat() => shapeFormat;

		/// <summary>
		/// The gap kept for the series (0 for none).
		/// </summary>
		internal int GetGap() => gap;

		internal void SetGap(int value) {
			gap = value;
		}

		/// <summary>
		/// Sets the angle of the first slice of the series' group.
		/// </summary>
		internal void SetFirstSliceAngle(short value) {
			GetGroup().Angle = value;
		}

		/// <summary>
		/// Sets whether the series' group varies the colours by point.
		/// </summary>
		internal void SetVaryColors(bool value) {
			GetGroup().IsLocked = value;
		}

		/// <summary>
		/// True when the colours vary by point (set on the series' group).
		/// </summary>
		internal bool IsVaryColors() => GetGroup().IsLocked;

		internal bool IsColorVaried() => IsVaryColors();

		/// <summary>
		/// True when the fill colour comes from the canvas series (the automatic colour).
		/// </summary>
		internal bool IsFillAutomatic() => PeekArea() == null || PeekArea().GetFillMode() == bzr.FillMode2.Automatic;

		// ---- data labels, points, trendlines, error bars ----

		/// <summary>
		/// The data labels of the series, created on first use.
		/// </summary>
		internal bmj.ConditionalRule GetDataLabels() {
			if (dataLabels == null)
				dataLabels = new bmj.ConditionalRule(this, GetChart());
			return dataLabels;
		}

		internal bmj.ConditionalRule GetRule() => dataLabels;

		internal bmj.ConditionalRule GetLabel() => dataLabels;

		internal bmj.ConditionalRule PeekDataLabels() => dataLabels;

		/// <summary>
		/// The points that have a format or a label of their own, created on first use.
		/// </summary>
		internal App.Collections3.IndexedEntryList GetPoints() {
			if (points == null)
				points = new App.Collections3.IndexedEntryList(this);
			return points;
		}

		internal App.Collections3.IndexedEntryList GetPointFormats() => GetPoints();

		internal App.Collections3.IndexedEntryList GetConnectors() => GetPoints();

		internal App.Collections3.IndexedEntryList PeekConnectors() => points;

		internal App.Collections3.IndexedEntryList PeekPointFormats() => points;

		/// <summary>
		/// The trendlines, created on first use.
		/// </summary>
		internal SeriesCollections.SeriesCollection GetSeries() {
			if (trendlines == null)
				trendlines = new SeriesCollections.SeriesCollection(this);
			return trendlines;
		}

		internal SeriesCollections.SeriesCollection GetTrendlines() => trendlines;

		internal SeriesCollections.SeriesCollection PeekSeries() => trendlines;

		/// <summary>
		/// The X error bars, created on first use.
		/// </summary>
		internal ChartDataSources.ChartDataSource GetSecondarySource() {
			if (xErrorBar == null)
				xErrorBar = new ChartDataSources.ChartDataSource(this);
			return xErrorBar;
		}

		internal ChartDataSources.ChartDataSource GetXErrorBar() => GetSecondarySource();

		internal ChartDataSources.ChartDataSource PeekXErrorBar() => xErrorBar;

		/// <summary>
		/// The Y error bars, created on first use.
		/// </summary>
		internal ChartDataSources.ChartDataSource GetPrimarySource() {
			if (yErrorBar == null)
				yErrorBar = new ChartDataSources.ChartDataSource(this);
			return yErrorBar;
		}

		internal ChartDataSources.ChartDataSource GetYErrorBar() => GetPrimarySource();

		internal ChartDataSources.ChartDataSource PeekYErrorBar() => yErrorBar;

		// ---- settings of the series' group ----

		internal short GetGapWidth() => (short)GetGroup().Thickness;

		internal int GetOverlap() => GetGroup().Offset;

		internal int GetFirstSliceAngle() => GetGroup().Angle;

		internal int GetDoughnutHoleSize() => GetGroup().Radius;

		internal int GetSecondPlotSize() => GetGroup().Size;

		internal v.DashStyleKind GetSplitType() => GetGroup().Pattern;

		internal double GetSplitValue() => GetGroup().Scale;

		internal bool IsSplitAuto() => GetGroup().AutoScale;

		internal int GetBubbleScale() => GetGroup().Spacing;

		internal bool GetShowNegativeBubbles() => GetGroup().Selected;

		internal bbp.BoolKind GetSizeRepresents() => GetGroup().Color;

		internal bool HasDropLines() => GetGroup().HasBorder;

		internal pi.AreaFormatSource GetDropLines() => GetGroup().Border;

		internal bool HasHighLowLines() => GetGroup().HasShadow;

		internal pi.AreaFormatSource GetHighLowLines() => GetGroup().Shadow;

		internal bool HasSeriesLines() => GetGroup().HasOutline;

		internal pi.AreaFormatSource GetSeriesLines() => GetGroup().Outline;

		internal bool HasLeaderLines() => GetGroup().Smooth;

		internal pi.AreaFormatSource GetLeaderLines() => GetGroup().Glow;

		internal bool HasUpDownBars() => GetGroup().HasGradient;

		internal Binding2.BindingHost GetUpBars() => GetGroup().GradientStart;

		internal Binding2.BindingHost GetDownBars() => GetGroup().GradientEnd;

		// ---- copies ----

		/// <summary>
		/// Copies the data, the name, the type and every format of source; the formats are copied
		/// into objects owned by this series.
		/// </summary>
		internal void CopyFrom(Cell source, Display2.DisplayState state) {
			index = source.index;
			formatIndex = source.formatIndex;
			chartType = source.chartType;
			gap = source.gap;
			sdl = source.sdl;
			valuesFormatIndex = source.valuesFormatIndex;
			nameData = source.nameData is byte[] ? ((byte[])source.nameData).Clone() : source.nameData;
			values = source.values;
			categories = source.categories;
			bubbleSizes = source.bubbleSizes;
			if (source.group != null) {
				int groupIndex = ((System.Collections.IList)source.GetChart().chartGroups).IndexOf(source.group);
				if (groupIndex >= 0)
					group = GetChart().chartGroups.GetOrCreate(groupIndex);
			}
			if (source.state != null) {
				this.state = new Entities.State.EntityState(this);
				this.state.CopyFrom(source.state);
			}
			if (source.dataLabels != null)
				GetDataLabels().CopyFrom(source.dataLabels);
			if (source.points != null)
				GetPoints().CopyFrom(source.points);
			if (source.trendlines != null)
				GetSeries().CopyPagesFrom(source.trendlines);
			if (source.xErrorBar != null)
				GetSecondarySource().CopyFrom(source.xErrorBar);
			if (source.yErrorBar != null)
				GetPrimarySource().CopyFrom(source.yErrorBar);
			if (source.shapeFormat != null)
				GetShapeFormat().CopyFrom(source.shapeFormat);
		}
	}
}
