using hn = Codes3;
using bap = Errors2;
using bk = Cells4;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Collections;
using System.Runtime.InteropServices;

namespace bpr
{
	/// <summary>
	/// <para>Represents a chart. Serves as an object model for an Excel Chart</para>
	/// </summary>
	[ComVisible(true)]
	public class ChartModel2
	{ 
		#region fields
		internal ReportModel.ReportConfig reportConfig;
		internal ArrayList recordList;
		private int chartIndex;
		private br.ChartSeries chartArea;
		private ArrayList seriesList;
		private bool hasPlotArea;
		private string chartTitle;
		/// <summary>
		/// Bit 0x02 marks an on-sheet chart. Bit 0x04 set means UpdateLinks reads false.
		/// </summary>
		private byte chartFlags;
		private ble.DataSourceType dataSourceType;
		private bool plotVisibleOnly;
		private afe.Workbook2 workbook;
		private Spreadsheet3.Sheet sheet;
		private gl.ItemList items;
		private xg.ChartPrintSize customData;
		private ckw.ActionCode chartType;
		internal Collections7.ItemList chartGroups;
		private Spreadsheet7.CellCollection seriesCells;
		private aq.AxisTitle xLabels;
		private Ui.BoundsControls.BoundsControl yAxis;
		private bmg.CurrentControl legend;
		private Charting.Axes.Axis chartTitleAxis;
		private Charting.Axes.Axis xAxisTitle;
		private Charting.Axes.Axis yAxisTitle;
		private Charting.Axes.Axis categoryAxisTitle;
		private Charting.Axes.Axis zAxisTitle;
		private Ui.ScalableViews.ScalableForm dataLabels;
		private ChartData2.ChartDataTable dataTable;
		private bool showLegend;
		private bool plotAreaPresent;
		private bool showDataTable;
		private int rotationAngle3D;
		private bool isUpdated;
		private bvx.LineInfo chartLine;
		private cjl.ChartWall axisArea;
		private cjl.ChartWall zAxisArea;

		private bool autoScaling;
		private int rotation;
		private int elevation;
		private bool perspective;
		private bool rightAngleAxes;
		private short heightPercent;
		private short depth;
		
		private int autoRotateAngle;

		private ArrayList seriesFormats;
		private ArrayList pendingFormats;

		private App.Printing.PageSetup pageSetup;
		private double cutOff;
		private double maxValue;

		internal int chartNumber;
		private bex.ChartSourceFormat linkedRecord;
		private global::App.Packets.Flags.FlagsPacket flagsPacket;
		private string sourceReference;
		private bool selected;
		private bool rectangularCorners;
		private bool dateSystem1904;
		private bool walls2D;
		private byte layoutFlags;
		private float chartX;
		private float chartY;

		/// <summary>
		/// Counts the series links read so far; each new series takes the next value.
		/// </summary>
		internal int rfs;

		#endregion

		/// <summary>
		/// A chart on the sheet whose drawing objects hold it: the chart object itself, one chart
		/// group of the default type (clustered columns), the primary axes, a legend and a plot
		/// area.
		/// </summary>
		internal ChartModel2(Spreadsheet3.Sheet sheet, gl.ItemList items)
		{
			this.sheet = sheet;
			this.workbook = sheet.Book();
			this.items = items;
			this.recordList = new ArrayList();
			this.chartType = ckw.ActionCode.ColumnClustered;
			this.chartIndex = 2;
			this.seriesCells = new Spreadsheet7.CellCollection(this);
			this.legend = new bmg.CurrentControl(this);
			this.yAxis = new Ui.BoundsControls.BoundsControl(this);
			this.chartTitleAxis = new Charting.Axes.Axis(bvf.AxisType.Category, true, this);
			this.xAxisTitle = new Charting.Axes.Axis(bvf.AxisType.Value, true, this);
			this.yAxisTitle = new Charting.Axes.Axis(bvf.AxisType.Value, false, this);
			this.categoryAxisTitle = new Charting.Axes.Axis(bvf.AxisType.Category, false, this);
			this.pageSetup = new App.Printing.PageSetup(sheet);
			this.showLegend = true;
			this.plotAreaPresent = true;
			this.autoScaling = true;
			this.rotation = 20;
			this.elevation = 15;
			this.perspective = true;
			this.heightPercent = 100;
			this.depth = 30;
			this.autoRotateAngle = 100;
			this.rotationAngle3D = 150;
			if (items != null)
				this.chartArea = new br.ChartSeries(items, this);
			this.InitializeChartType();
		}

		/// <summary>
		/// A chart of its own (a chart sheet): its drawing objects are created when first asked.
		/// </summary>
		internal ChartModel2(Spreadsheet3.Sheet sheet) : this(sheet, null)
		{
			this.chartArea = new br.ChartSeries(this.Items, this);
		}

		/// <summary>
		/// A chart of the given type on the sheet, held by the sheet's drawing objects.
		/// </summary>
		internal ChartModel2(Spreadsheet3.Sheet sheet, ckw.ActionCode kind) : this(sheet, sheet.EnsureLinks())
		{
			this.chartType = kind;
			this.InitializeChartType();
		}

		/// <summary>
		/// Gets or sets the chart position on a given sheet.
		/// </summary>
		internal int ChartIndex
		{	
			get{return this.chartIndex;}
			// Values outside 1..48 are ignored silently. Unlike Index, this setter leaves
			// reportConfig untouched.
			set{ if( value >= 1 && value <= 48)  this.chartIndex = value;}
		}

		internal int GetChartIndex()
		{
			return this.chartIndex;
		}

		/// <summary>
		///Gets or sets the chart index on a given sheet where this chart to be rendered.
		/// </summary>
		public int Index
		{
			get{return this.chartIndex;}
			set
			{
				if( value >= 1 && value <= 48)  
				{
					this.chartIndex = value;
					// reportConfig.apbt is cleared whenever a valid index is stored.
					if(reportConfig != null)
						reportConfig.apbt = null;
				}
			}
		}

		/// <summary>
		/// <para>Gets the chart area of a chart.</para>
		/// </summary>
		public br.ChartSeries ChartArea
		{
			get{ return this.chartArea;}
		}
		/// <summary>
		/// Gets the collection of the serieses defined in this chart.
		/// </summary>
		internal ArrayList SeriesCollection
		{
			// Created on first access. PeekSeriesCollection returns null until then.
			get
			{
				if(this.seriesList  == null)
					this.seriesList = new ArrayList();
				return seriesList;
			}
		}

		internal ArrayList PeekSeriesCollection()
		{
			return this.seriesList;
		}
		
		/// <summary>
		/// Gets the collection of the serieses defined in this chart.
		/// </summary>
		public Spreadsheet7.CellCollection Series
		{
			get{return this.seriesCells;}
		}

		/// <summary>
		/// Gets a value indicating whether this chart has a plot area.
		/// </summary>
		public bool HasPlotArea 
		{
			get{return this.hasPlotArea;}
			set{this.hasPlotArea = value; }
		}

		/// <summary>
		/// Gets or sets the title of the chart.
		/// </summary>

		public string ChartTitle
		{
			get{return this.chartTitle;}
			set{this.chartTitle = value;}
		}

		/// <summary>
		/// Gets a value indicating whether this chart has a title.
		/// </summary>
		internal bool HasTitle
		{
			get{

				// Both null and "" count as no title.
				if( this.chartTitle != null)
					return this.chartTitle != "";

				else
					return false;
					
			}
		}

		/// <summary>
		/// Updates the series references after a cell replacement was performed.
		/// </summary>
		internal void UpdateRefersToInSeries()
		{
			if( Config2.FeatureFlags.atbg(4764))
			{
				// A chart with a title only refreshes the title in this pass; series references
				// are left untouched.
				if(this.HasTitle)
				{
					this.UpdateTitle();
					return;
				}
				// Computed once for all series. It is true as soon as any series' category values
				// report imethod_1().
				bool hasOnlyNumber = this.HasOnlyNumberValues;
				for( int i = 0; i < this.Series.Count; i++)
				{
					ae.Cell series = this.Series.Get(i);
					if( series.GetCategories() != null && series.GetCategories().imethod_4() != null && 
						series.GetCategories().imethod_4().Length > 0)
						updateRefersToInValues( hasOnlyNumber, series.GetCategories());
					if( series.GetValues() != null && series.GetValues().imethod_4() != null && 
						series.GetValues().imethod_4().Length > 0)
						updateRefersToInCategoryValues(series.GetValues() );
				}
			}
		}

		/// <summary>
		/// Updates the refersTo in category values after a cell replacement was performed.
		/// </summary>
		/// <param name="categoryValues"></param>
		private void updateRefersToInCategoryValues(wt.ControlEntry categoryValues)
		{
			if( Config2.FeatureFlags.atbg(4768))
			{
				bool hasFunctionChange = false;
				
				System.Text.StringBuilder builder = new System.Text.StringBuilder(50);
				ArrayList list2 = categoryValues.imethod_8(true , false, ref 
					hasFunctionChange);
				if (list2 != null && list2.Count != 0)
				{
					bool flag1 = true;
					for (int k = 0; k < list2.Count; k++)
					{
						cos.SeriesValue element1 = (cos.SeriesValue)list2[k];
						// Sheet charts take every value. On-sheet charts take only values whose
						// acda flag is set.
						if(!this.IsOnSheetChart || element1.acda)
						{
							string text2 = Config2.FeatureFlags.atbh(171130);
							if ((element1.acdd == bk.CellKind.Text) || (element1.acdd == bk.CellKind.Number) || 
								(element1.acdd == bk.CellKind.None))
							{
								text2 = element1.GetLabel();
							}
							if (flag1)
							{
								builder.Append(text2);
							}
							else
							{

								builder.Append(Config2.FeatureFlags.atbh(171136) + text2);
							}
							flag1 = false;
						}
					}

					// Trailing empty entries leave separators at the end, and these are trimmed
					// off.
					removeTrailingCommas(builder , ',');
				}

				string builderString = builder.ToString();
				if( builderString.Length != 0)
				{
					ArrayList refersTo = new ArrayList();
					// Same split rule as for values: an empty string sets null rather than a list
					// with one empty entry.
					refersTo.AddRange(builderString.Split(','));
					categoryValues.imethod_3(refersTo);
				}
				else
					categoryValues.imethod_3(null);
			}
		}
		/// <summary>
		/// Updates the refers to in values in series.
		/// </summary>
		/// <param name="hasOnlyNumber"></param>
		/// <param name="values"></param>
		private void updateRefersToInValues(  bool hasOnlyNumber, wt.ControlEntry values)
		{
			if( Config2.FeatureFlags.atbg(4772))
				return;
			int nRows = 1;

			System.Text.StringBuilder builder = new System.Text.StringBuilder(50);
			ArrayList allValues = values.imethod_7( hasOnlyNumber, false, ref nRows);
			if (allValues != null && allValues.Count != 0)
				if (nRows == 1)
			{
				bool flag1 = true;
				for (int k = 0; k < allValues.Count; k++)
				{
					cos.SeriesValue element1 = (cos.SeriesValue)allValues[k];
					if(!this.IsOnSheetChart || element1.acda)
					{
						string text2 = "";
						// Hidden or blank values add an empty entry, so separators still keep
						// later positions aligned.
						if (!element1.isHidden && (element1.GetValueText() != ""))
							text2 = element1.GetValueText();
						if (flag1)
						{
							builder.Append(text2);
						}
						else
						{
							builder.Append(Config2.FeatureFlags.atbh(171142) + text2);
						}
						flag1 = false;
					}
				}

				removeTrailingCommas(builder , ',');
			}
			else
			{
				// Multi-row data: one builder per column of the first row. Rows are walked from
				// last to first, and each value is appended to its column's builder.
				int num2 = allValues.Count;
				int num3 = ((ArrayList)allValues[0]).Count;
				ArrayList list2 = new ArrayList(num3);
				for (int j = 0; j < num3; j++)
				{
					list2.Add(new System.Text.StringBuilder());
				}
				for (int k = (num2 - 1); k >= 0; k--)
				{
					ArrayList list3 = (ArrayList)allValues[k];
					for (int m = 0; m < list3.Count; m++)
					{
						cos.SeriesValue element2 = (cos.SeriesValue)list3[m];
						string text3 = "";
						if (!element2.isHidden && (element2.GetValueText() != ""))
							text3 = element2.GetValueText();
						System.Text.StringBuilder builder2 = (System.Text.StringBuilder)list2[m];
						// The last row, visited first, starts each column without a leading
						// separator. Example: 2 rows by 3 columns gives 3 builders, each holding
						// row 1 then row 0.
						if (k == (num2 - 1))
						{
							builder2.Append(text3);
						}
						else
						{
							builder2.Append(Config2.FeatureFlags.atbh(171148) + text3);
						}
					}
				}
				for (int n = 0; n < num3; n++)
				{
					System.Text.StringBuilder builder3 = (System.Text.StringBuilder)list2[n];

					// Column strings lose trailing '\n' characters and are then joined into one
					// string with a separator.
					removeTrailingCommas(builder3 , '\n');
					if (n == 0)
					{
						builder.Append(builder3.ToString());
					}
					else
					{
						builder.Append(Config2.FeatureFlags.atbh(171154) + builder3.ToString());
					}
				}
			}
			string refersToValue = builder.ToString();
			if(refersToValue.Length != 0)
			{
				ArrayList refersTo = new ArrayList();
				// Each ','-separated piece becomes one refersTo entry. An empty result clears the
				// references with null instead.
				refersTo.AddRange(refersToValue.Split(','));
				values.imethod_3(refersTo);
			}
			else
				values.imethod_3(null);
		}

		/// <summary>
		/// Removes the trailing characters.
		/// </summary>
		/// <param name="commasString"></param>
		private void removeTrailingCommas(System.Text.StringBuilder commasString , char trailingChr)
		{
			// Strips only the trailing run of trailingChr. Example: "a,b,," becomes "a,b" and
			// ",,," becomes "". An empty builder is left as is.
			while(true)
			{
				if( commasString.Length == 0)
					break;
				if( commasString[ commasString.Length - 1] != trailingChr)
						break;
					commasString.Remove( commasString.Length - 1, 1);
			}
		}

		/// <summary>
		/// <para>Determine if the series contains only numeric values in it's Values and CategoryValues.</para>
		/// </summary>
		/// <returns></returns>
		private bool HasOnlyNumberValues
		{
			get{

				bool result = false;
				for( int i = 0; i < this.Series.Count; i++)
				{
					wt.ControlEntry categoryValues = this.Series.Get(i).GetValues();
					if( categoryValues != null && categoryValues.imethod_1())
					{
						result = true;
						break;
					}
				}

				return result;
			}
		}

		/// <summary>
		/// <para>Sets the refersTo for the title. </para>
		/// </summary>
		public void UpdateTitle()
		{
			if (Config2.FeatureFlags.atbg(4776))
			{
				if( this.chartTitle != null && this.chartTitle != "")
				{
					string refersTo = this.chartTitle;
					int bracketPtr = -1;
					// chartTitle is non-empty here, so indexing [0] cannot fail. A leading '['
					// prefix up to the last ']' is stripped before the sheet part is read.
					if( refersTo[0] == '[')
					{
						bracketPtr = refersTo.LastIndexOf(']');
						if( bracketPtr == -1)
							return ;
						string externalBook = refersTo.Substring(1, bracketPtr - 2);
						refersTo = refersTo.Substring(bracketPtr + 1);
					}
					bracketPtr = refersTo.LastIndexOf('!');
					Spreadsheet3.Sheet refersToSheet = this.sheet;
					string sheetName = refersToSheet.Name();
					if( bracketPtr != -1)
					{
						sheetName = refersTo.Substring(0, bracketPtr);
						// A quoted sheet name loses its outer quote characters before the workbook
						// lookup.
						if( sheetName[0] == '\'')
							sheetName = sheetName.Substring(1, sheetName.Length - 2);
						refersToSheet = this.workbook.FindSheet(sheetName);
						// Returns without change when the named sheet does not exist in this
						// workbook.
						if(refersToSheet == null) 
							return;
						refersTo = refersTo.Substring(bracketPtr + 1);
					}
					bool hadApostropheMarks = App.Spreadsheet.WorkbookUtilities.HasSpecialReferenceChars(sheetName);
					string builderName = sheetName;
					// The name passed on is re-quoted when it holds characters that need quoting
					// in a reference.
					if( hadApostropheMarks)
						builderName = new System.Text.StringBuilder().Append( '\'').Append(builderName).Append('\'').ToString();
						
					Designer.ProjectDocument chartObject = null;
					for( int i = 0; refersToSheet.validation != null && i < refersToSheet.validation.Count; i++)
					{
						// Entries are matched by Description, case-insensitively. The first match
						// wins, and no match leaves the title untouched.
						if(string.Compare(refersToSheet.validation.GetItem(i).Description() , refersTo , true) == 0)
						{
							chartObject = refersToSheet.validation.GetItem(i);
							break;
						}
					}
					if( chartObject == null)
						return;
					chartObject.ApplyStyle( this, 
						builderName);
				}
			}
		}

		internal byte ChartFlagStart
		{
			get{ return chartFlags;}
			set{ this.chartFlags = value;}
		}

		/// <summary>
		/// <para>Gets or sets the data source type of the chart.</para>
		/// </summary>
		public ble.DataSourceType DataSourceType
		{
			get{return this.dataSourceType;}
			set{this.dataSourceType = value;}
		}
		
		/// <summary>
		/// <para>Gets a flag indicating whether the chart should be treated
		/// as a sheet chart or an on sheet chart:</para>
		/// <para> True => the chart will be treated as an on sheet chart.</para>
		/// 	<para> The seies value is in reference of the WORKSHEET</para>
		/// <para> False => the chart will be treated as a sheet chart</para>
		/// <para> The series value is in reference of the CHART</para>
		/// 
		/// </summary>
		public bool IsOnSheetChart
		{	
			get{ return (this.chartFlags & 0x2) != 0;}
			set
			{
				if(value)
				{
					chartFlags |= (byte)2;
				}
				else
					chartFlags &= 253;
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating that when a chart uses dynamic 
		/// definitions of series (such as ranges), whether the ranges and their related charts are updated
		///  when you open the chart.
		/// </summary>
		public bool UpdateLinks
		{
			// Inverted bit: 0x04 clear means links are updated.
			get{ return (this.ChartFlagStart & 4) == 0;}
			set
			{
				// 251 is ~0x04 and clears the bit first, so only false sets it again.
				this.ChartFlagStart = (byte)(this.ChartFlagStart & 251); 
				if(!value)
					this.ChartFlagStart = (byte)(this.ChartFlagStart | 4);
			}
		}

		/// <summary>
		/// <para>Specifies whether the chart has a plot visible only flag applied to it.</para>
		/// </summary>
		internal bool PlotVisibleOnly
		{
			get{ return this.plotVisibleOnly;}
		}

		private void InitializeChartType()
		{
			if( Config2.FeatureFlags.atbg(4792))
				return;
			if( this.sheet.Kind() == agc.ChunkKind.Chart)
				this.chartFlags |= 4;
			if( App.Windows.WindowCollection.IsInRange44To49(this.chartType))
			{
				this.yAxis.GetLine().SetVisible(false);
				this.yAxis.GetArea().SetFillMode(bzr.FillMode2.None);
			}
			else if( App.Windows.WindowCollection.IsSpecialKind(this.chartType) &&
				!App.Windows.WindowCollection.IsInRange69To72(this.chartType))
				this.axisArea = new cjl.ChartWall(this);

			switch(this.chartType)
			{
				case ckw.ActionCode.Area3D:
				case ckw.ActionCode.Area3DStacked:
				case ckw.ActionCode.Surface:
				case ckw.ActionCode.SurfaceWireframe:
					this.perspective = false;
					break;
				case ckw.ActionCode.Pie3D:
				case ckw.ActionCode.Pie3DExploded:
					this.rotation = 0;
					this.perspective = false;
					break;
				case ckw.ActionCode.SurfaceTopView:
				case ckw.ActionCode.SurfaceTopViewWireframe:
					this.perspective = false;
					this.elevation = 90;
					this.rotation = 0;
					this.depth = 0;
					break;
			}

			// Chart groups are rebuilt from scratch on every call. Earlier groups and their
			// settings are discarded.
			this.chartGroups = new Collections7.ItemList(this);
			App.Shapes3.ShapeModel chartGroup = null;
			switch(this.chartType)
			{
				case ckw.ActionCode.StockHighLowClose:
					chartGroup = new App.Shapes3.ShapeModel(this.chartGroups, ckw.ActionCode.Line, false);
					chartGroup.HasShadow = true;
					this.chartGroups.AddSorted(chartGroup);
					break;
				case ckw.ActionCode.StockOpenHighLowClose:
					chartGroup = new App.Shapes3.ShapeModel(this.chartGroups, ckw.ActionCode.Line, false);
					chartGroup.HasShadow = true;
					chartGroup.HasGradient = true;
					this.chartGroups.AddSorted(chartGroup);
					break;
				case ckw.ActionCode.StockVolumeHighLowClose:
					this.YAxisTitle.IsTextAxis = true;
					// Volume stock types get two groups, a column group and a line group. The
					// ChartType setter puts series 0 in group 0 and the rest in group 1.
					chartGroup = new App.Shapes3.ShapeModel(this.chartGroups, ckw.ActionCode.ColumnClustered, false);
					this.chartGroups.AddSorted(chartGroup);
					chartGroup = new App.Shapes3.ShapeModel(this.chartGroups, ckw.ActionCode.Line, true);
					chartGroup.HasShadow = true;
					this.chartGroups.AddSorted(chartGroup);
					break;
				case ckw.ActionCode.StockVolumeOpenHighLowClose:
					this.YAxisTitle.IsTextAxis = true;
					chartGroup = new App.Shapes3.ShapeModel(this.chartGroups, ckw.ActionCode.ColumnClustered, false);
					this.chartGroups.AddSorted(chartGroup);
					chartGroup = new App.Shapes3.ShapeModel(this.chartGroups, ckw.ActionCode.Line, true);
					chartGroup.HasShadow = true;
					chartGroup.Thickness = 100;
					chartGroup.HasGradient = true;
					this.chartGroups.AddSorted(chartGroup);
					break;
				default:
					chartGroup = new App.Shapes3.ShapeModel(this.chartGroups, this.chartType, false);
					this.chartGroups.AddSorted(chartGroup);
					break;
			}
		}

		internal afe.Workbook2 WorkbookContainer
		{
			get{ return this.workbook;}
		}

		internal Spreadsheet3.Sheet Sheet
		{
			get{ return this.sheet;}
		}
		
		internal App.Windows.WindowCollection ChartContainer
		{
			get{ return this.sheet.Windows();}
		}

		internal App.Windows.WindowCollection GetChartContainer()
		{
			return this.ChartContainer;
		}

		public gl.ItemList Items
		{
			get
			{
				if(this.items == null)
					this.items = new gl.ItemList(this.workbook, this.sheet, this.workbook.DrawingGroup(), this, -1);
				return this.items;
			}
		}

		internal gl.ItemList PeekItems()
		{
			return this.items;
		}

		internal void SetItems(gl.ItemList value)
		{
			this.items = value;
		}

		public xg.ChartPrintSize CustomData
		{
			get{ return this.customData;}
			set{ this.customData = value;}
		}

		/// <summary>
		/// <para>Gets or sets the ChartType of the chart.</para>
		/// </summary>
		public ckw.ActionCode ChartType
		{
			get{return this.chartType;}
			set
			{
				if(Config2.FeatureFlags.atbg(4796))
				{
					// Setting the current type again is a no-op: groups and data labels keep their
					// state.
					if(chartType == value)
						return;
					this.chartType = value;
					// The data-label child collection is reset whenever the type changes.
					if(dataLabels != null && dataLabels.PeekChildCollection() != null)
						dataLabels.ResetChildCollection();

					this.InitializeChartType();
					switch(this.chartType)
					{
						case ckw.ActionCode.StockHighLowClose:
							// Stock types need exact series counts: 3 for high-low-close, 4 for
							// open-high-low-close and volume-high-low-close, 5 for
							// volume-open-high-low-close.
							if( this.seriesCells.Count != 3)
								throw new bap.FormulaException(hn.ErrorCode.InvalidValue, 
									Config2.FeatureFlags.atbh(171160));
							for( int i = 0; i < 3; i++)
							{
								this.seriesCells.Get(i).LineFormat.SetVisible( false);
								this.seriesCells.Get(i).SetGroup( this.chartGroups.GetAt(0));
							}
							seriesCells.Get(2).MarkerStyle = fr.BorderStyle2.None;
							seriesCells.Get(2).MarkerForegroundColor = System.Drawing.Color.Black;
							seriesCells.Get(2).MarkerBackgroundColor = System.Drawing.Color.Black;
							break;
						case ckw.ActionCode.StockOpenHighLowClose:
							if( this.seriesCells.Count != 4)
								throw new bap.FormulaException(hn.ErrorCode.InvalidValue, 
									Config2.FeatureFlags.atbh(171370));
							for( int i = 0; i < 4; i++)
							{
								this.seriesCells.Get(i).LineFormat.SetVisible( false);
								this.seriesCells.Get(i).SetGroup( this.chartGroups.GetAt(0));
							}
							break;
						case ckw.ActionCode.StockVolumeHighLowClose:
							if( this.seriesCells.Count != 4)
								throw new bap.FormulaException(hn.ErrorCode.InvalidValue, 
									Config2.FeatureFlags.atbh(171608));
							seriesCells.Get(0).SetGroup( this.chartGroups.GetAt(0));
							for( int k = 1; k < 4; k++)
							{
								this.seriesCells.Get(k).LineFormat.SetVisible( false);
								this.seriesCells.Get(k).SetGroup( this.chartGroups.GetAt(1));
							}
							seriesCells.Get(3).MarkerStyle = fr.BorderStyle2.None;
							seriesCells.Get(3).MarkerForegroundColor = System.Drawing.Color.Black;
							seriesCells.Get(3).MarkerBackgroundColor = System.Drawing.Color.Black;
							break;
						case ckw.ActionCode.StockVolumeOpenHighLowClose:
							if( this.seriesCells.Count != 5)
								throw new bap.FormulaException(hn.ErrorCode.InvalidValue, 
									Config2.FeatureFlags.atbh(171846));
							seriesCells.Get(0).SetGroup( this.chartGroups.GetAt(0));
							for( int j = 1; j < 5; j++)
							{
								this.seriesCells.Get(j).LineFormat.SetVisible(false);
								this.seriesCells.Get(j).SetGroup( this.chartGroups.GetAt(1));
							}
							break;
						default:
							// Non-stock types move every series into the single group 0.
							foreach( ae.Cell series in seriesCells)
							{
								series.SetGroup( this.chartGroups.GetAt(0));
								series.GetRule();
								series.SetChartTypeFromGroup();
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		internal Collections7.ItemList ChartTypeGroups
		{
			get{ return this.chartGroups;}
		}

		internal void SetChartTypeInternal( ckw.ActionCode aType)
		{
			this.chartType = aType;
		}

		/// <summary>
		/// <para>Specifies that bounds of the plot area of the chart.</para>
		/// </summary>
		/// <param name="x">
		///  <para>
		///  The horizontal coordinate to set for the Plot Area.</para>
		/// </param>
		/// <param name="y">
		/// <para>The vertical coordinate to set for the Plot Area.</para>
		/// </param>
		/// <param name="width">
		/// <para>The width of the chart object to set.</para>
		/// </param>
		/// <param name="height">
		/// <para>The height of the chart object to set.</para>
		/// </param>
		public void SetPlotAreaBoundsInPoints(int x , int y , int width , int height)
		{
			this.chartArea.SetEdges(x , y , width , height);
		}

		/// <summary>
		/// <para>Gets the object model for the elements defined for the XLabels for the chart.</para>
		/// </summary>
		public aq.AxisTitle XLabels
		{
			get
			{
				if(this.xLabels == null)
				{
					xLabels = new aq.AxisTitle(this);
					xLabels.GetLine().SetVisible( false);
					xLabels.GetArea().SetFillMode( bzr.FillMode2.None);
				}
				return xLabels;
			}
		}

		internal aq.AxisTitle PeekXLabels()
		{
			return this.xLabels;
		}
		
		/// <summary>
		/// Gets the  values indicates the Plotting Area
		/// </summary>
		[Obsolete("Use Chart.PlotArea.InnerX,ChartPlotArea.InnerY,Chart.PlotArea.InnerWidth " +

			"and Chart.PlotArea.InnerHeight property instead.")]

		public bgt.FontInfo2 ChartPlotArea
		{
			get
			{
				// A new object is built from the current yAxis bounds on every call, so changes to
				// it are not kept.
				bgt.FontInfo2 retVal = new bgt.FontInfo2(this);
				retVal.SetBounds(this.yAxis.GetBoundsX(), this.yAxis.GetBoundsY(), this.yAxis.GetBoundsWidth(), this.yAxis.GetBoundsHeight());
				return retVal;
			}
		}
		/// <summary>
		/// <para>Gets the object model to access the axis elements defined for the Y axis.</para>
		/// </summary>
		public  Ui.BoundsControls.BoundsControl  YAxis
		{
			get{return yAxis;}
		}
		/// <summary>
		/// <para>Gets the object model to access elements defined for the legend object.</para>
		/// </summary>
		public bmg.CurrentControl Legend
		{
			get{return this.legend;}
		}
		/// <summary>
		/// <para>Gets the object model for the main chart title.</para>
		/// </summary>
		public Charting.Axes.Axis ChartTitleObject
		{
			get{return chartTitleAxis;}
		}
		/// <summary>
		/// <para>Gets the object model for the X axis title.</para>
		/// </summary>
		public Charting.Axes.Axis XAxisTitle
		{
			get{return this.xAxisTitle;}
		}
		/// <summary>
		/// <para>Gets the object model for the Y axis title.</para>
		/// </summary>
		public Charting.Axes.Axis YAxisTitle
		{
			get{return this.yAxisTitle;}
		}
		/// <summary>
		/// <para>Gets the object model for the Category axis title.</para>
		/// </summary>
		public Charting.Axes.Axis CategoryAxisTitle
		{
			get{return categoryAxisTitle;}
		}

		/// <summary>
		/// <para>Gets the object model for the Z axis title.</para>
		/// </summary>
		public Charting.Axes.Axis ZAxisTitle
		{
			get
			{
				if(zAxisTitle == null)
					zAxisTitle = new Charting.Axes.Axis(bvf.AxisType.Series , true , this);
				return this.zAxisTitle;
			}
		}

		internal Charting.Axes.Axis PeekZAxisTitle()
		{
			return this.zAxisTitle;
		}
		/// <summary>
		/// Switched: Category goes to categoryAxisTitle and Value to yAxisTitle, while Series is
		/// ignored. Unswitched: Category goes to chartTitleAxis, Value to xAxisTitle and Series to
		/// zAxisTitle.
		/// </summary>
		internal void SetAxisTitle(bool isSwitched , Charting.Axes.Axis aAxisTitle)
		{
			if(isSwitched)
			{
				switch(aAxisTitle.AxisType)
				{
					case bvf.AxisType.Category:
						this.categoryAxisTitle = aAxisTitle;
						break;
					case bvf.AxisType.Value:
						this.yAxisTitle = aAxisTitle;
						break;
					default:
						break;
				}
			}
			else
				switch(aAxisTitle.AxisType)
			{
				case bvf.AxisType.Category:
					this.chartTitleAxis = aAxisTitle;
					break;
				case bvf.AxisType.Value:
					this.xAxisTitle = aAxisTitle;
					break;
				case bvf.AxisType.Series:
					this.zAxisTitle = aAxisTitle;
					break;
				default:
					break;
			}
		}
		internal void SetAxisTitles( bool isSwitched , Charting.Axes.Axis xAxisTitle , Charting.Axes.Axis yAxisTitle)
		{
			// When both captions match the given texts, exactly one of the two titles is retyped
			// as Category, chosen by the x title's altText, before assignment.
			if(xAxisTitle.captionText.ToLower() == Config2.FeatureFlags.atbh(172112) && yAxisTitle.captionText.ToLower() == Config2.FeatureFlags.atbh(172126))
			{
				if(xAxisTitle.altText == Config2.FeatureFlags.atbh(172140) || xAxisTitle.altText == Config2.FeatureFlags.atbh(172146))
					xAxisTitle.AxisType = bvf.AxisType.Category;
				else
					yAxisTitle.AxisType = bvf.AxisType.Category;
			}
			this.SetAxisTitle(isSwitched , xAxisTitle);
			this.SetAxisTitle(isSwitched , yAxisTitle);
		}
		/// <summary>
		/// <para>Indicates the numerical annotations on Plot Area.</para>
		/// </summary>
		public Ui.ScalableViews.ScalableForm DataLabelsCollection
		{
			get
			{
				if(this.dataLabels == null)
					dataLabels = new Ui.ScalableViews.ScalableForm( this );
				return this.dataLabels;
			}
		}

		internal Ui.ScalableViews.ScalableForm PeekDataLabels()
		{
			return this.dataLabels;
		}
		/// <summary>
		/// <para>Gets the object model to access the elements defined for the data table object.</para>
		/// </summary>
		public ChartData2.ChartDataTable DataTable
		{
			get{ 
				   if(this.dataTable == null)
					   this.dataTable = new ChartData2.ChartDataTable(this);
				   return this.dataTable;
			   }
		}

		internal ChartData2.ChartDataTable PeekDataTable()
		{
			return this.dataTable;
		}
		/// <summary>
		/// <para>Gets a flag indicating whether the legend will be shown with the chart.</para>
		/// </summary>
		[Browsable(false),EditorBrowsable(EditorBrowsableState.Never), 
		 Obsolete("Use Chart.ShowLegend property instead.")]
		public bool ShowLegend
		{
			get{return this.showLegend;}
			set{this.showLegend = value;}
		}
		#region
		/// <summary>
		/// Gets or sets a flag indicating whether the legend will be shown with the chart.
		/// </summary>
		public bool LegendIsPresent
		{
			get{ return showLegend;}
			set{ showLegend = value;}
		}
		/// <summary>
		/// Gets or sets a value indicating whether this chart has a a plot area. 
		/// </summary>
		public bool PlotAreaIsPresent
		{
			get{return this.plotAreaPresent;}
			set{plotAreaPresent = value;}
		}
		/// <summary>
		/// Gets or sets a flag indicating whether the data table will be shown with the chart.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never),Browsable(false), 
		 Obsolete("Use Chart.ShowDataTable property instead.")]
		public bool ShowDataTable
		{
			get{return this.showDataTable;}
			set {this.showDataTable = value;}
		}
		/// <summary>
		/// Gets or sets a flag indicating whether the data table will be shown with the chart.
		/// </summary>
		public bool DataTableIsPresent
		{
			get{return this.showDataTable;}
			set{this.showDataTable = value;}
		}
		#endregion
		
		/// <summary>
		/// <para>Gets or sets the rotation angle of a chart.</para>
		/// </summary>
		public int RotationAngle
		{
			get{ return this.chartGroups.GetAt(0).Angle;}
			set{
				// The range is 0..360 inclusive and is stored on chart group 0 only, so
				// chartGroups must already be built.
				if( value < 0 || value > 360)
					throw new System.ArgumentException(Config2.FeatureFlags.atbh(172152));
				this.chartGroups.GetAt(0).Angle = value;}
		}
	
		/// <summary>
		/// <para>Gets or sets the operator overlap value for 
		/// a Bar Or Column.</para>
		/// </summary>
		public int Overlap
		{
			get{ return this.chartGroups.GetAt(0).Thickness;}
			set
			{
				// The range is 0..500 inclusive, stored as group 0's Thickness.
				if( value < 0 || value > 500)
					throw new System.ArgumentException(Config2.FeatureFlags.atbh(172244));
				this.chartGroups.GetAt(0).Thickness = value;
			}
		}

		public int RotationAngle3DChart
		{
			get{ return this.rotationAngle3D;}
			set
			{
				// The range is 0..500 inclusive.
				if( value < 0 || value > 500)
					throw new System.ArgumentException(Config2.FeatureFlags.atbh(172326));
				this.rotationAngle3D = value;
			}
		}
		#region PublicMethods

		/// <summary>
		/// <para>Indicates the chart's object model to access is to be updated.</para>
		/// </summary>
		public void UpdateChart()
		{
			this.RefreshChart(true, false);
		}


		internal void SetUpdated(bool value)
		{
			this.isUpdated = value;
		}

		internal void RefreshChart( bool valueDoDataUpdate, bool onClone)
		{
			Charts.Export.ChartWriter orderer= new Charts.Export.ChartWriter();
            
			// A data update always writes. Otherwise the chart is written once, and again only
			// after SetUpdated(false).
			if( valueDoDataUpdate)
			{
				orderer.WriteChart( this, onClone);
				return;
			}

			if( !this.isUpdated)
			{
				orderer.WriteChart(this, onClone);
				isUpdated = true;
			}
		}
		#endregion

		#region NonPublicMethods
		internal void CopyFrom(ChartModel2 sourceChart , Display2.DisplayState oCloner)
		{
			if(Config2.FeatureFlags.atbg(4800))
				return;
			if( oCloner.Lookup == null)
			{
				// Maps every reference index of the source sheet to the single reference index of
				// this sheet.
				Hashtable gmcVal = new Hashtable();
				Spreadsheet3.Sheet sourceSheet = sourceChart.Sheet;
				int[] gmcArray1 = sourceSheet.Book().ExternalSheets().FindIndexes(sourceSheet.Book().GetBookIndex() , 
					sourceSheet.SheetIndex());
				int gmcVal2 = this.WorkbookContainer.ExternalSheets().FindOrAddSingle(this.WorkbookContainer.GetBookIndex() , this.Sheet.SheetIndex());
				for( int k = 0; k < gmcArray1.Length; k++)
					gmcVal.Add( gmcArray1[k] , gmcVal2);

				int gmcVal3 = this.WorkbookContainer.ExternalSheets().IndexOfSpan(this.WorkbookContainer.GetBookIndex() ,
					ushort.MaxValue, ushort.MaxValue);
				if(gmcVal3 == -1)
					gmcVal3 = this.WorkbookContainer.ExternalSheets().AppendSpan((ushort)this.WorkbookContainer.GetBookIndex() , 
						ushort.MaxValue, ushort.MaxValue);
				Hashtable gmcVal4 = new Hashtable();
				oCloner.Lookup = gmcVal;
				oCloner.Values = gmcVal4;

				// Across workbooks, references to other source sheets are remapped to same-named
				// sheets here. Sheets with no namesake keep no mapping.
				if( !object.ReferenceEquals(this.workbook , sourceSheet.Book()) && oCloner.IsReady())
				{
					for( int j = 0; j < sourceSheet.Book().Count; j++)
					{
						Spreadsheet3.Sheet sheet1 = sourceSheet.Book().GetSheet(j);
						if(!(object.ReferenceEquals(sheet1 , sourceSheet)))
						{
							Spreadsheet3.Sheet ssvfCloneStack = this.workbook.FindSheet(sheet1.Name());
							if(ssvfCloneStack != null)
							{
								gmcArray1 = sourceSheet.Book().ExternalSheets().FindIndexes(sourceSheet.Book().GetBookIndex() , 
									sheet1.SheetIndex());
								gmcVal2 = this.WorkbookContainer.ExternalSheets().FindOrAddSingle(this.WorkbookContainer.GetBookIndex() , ssvfCloneStack.SheetIndex());
								for( int k = 0; k < gmcArray1.Length; k++)
									gmcVal[gmcArray1[k]] = gmcVal2;
							}
						}
					}
				}
			}
			this.plotAreaPresent = sourceChart.plotAreaPresent;
			this.chartNumber = sourceChart.chartNumber;
			// These title objects are dereferenced without null checks, so they must exist on both
			// charts.
			this.chartTitleAxis.CopyFrom( sourceChart.chartTitleAxis , oCloner);
			this.xAxisTitle.CopyFrom( sourceChart.xAxisTitle , oCloner);
			this.categoryAxisTitle.CopyFrom( sourceChart.categoryAxisTitle, oCloner);
			this.yAxisTitle.CopyFrom( sourceChart.yAxisTitle , oCloner);
			this.chartIndex = sourceChart.chartIndex;

			if(sourceChart.reportConfig != null && sourceChart.reportConfig.apbt != null)
			{
				this.reportConfig = new ReportModel.ReportConfig();
				this.reportConfig.apbt = sourceChart.reportConfig.apbt;
			}


			if(sourceChart.chartGroups != null)
			{
				// Existing groups are cleared only when the source has groups. Each source group
				// is copied into a new group owned by this chart.
				this.chartGroups.Clear();
				foreach( App.Shapes3.ShapeModel chartGroupIter in sourceChart.chartGroups)
				{
					App.Shapes3.ShapeModel chartGroup = new App.Shapes3.ShapeModel(this.chartGroups);
					chartGroup.CopyFrom( chartGroupIter);
					chartGroups.AddSorted( chartGroup);
				}
			}
			
			// The ZAxisTitle getter creates the title on demand, so the copy always has a target.
			if(sourceChart.zAxisTitle != null)
				this.ZAxisTitle.CopyFrom(sourceChart.zAxisTitle , oCloner);
			else
				this.zAxisTitle = null;
			this.legend.CopyFrom( sourceChart.legend);

			this.showDataTable = sourceChart.showDataTable;
			this.showLegend = sourceChart.showLegend;
			if(sourceChart.dataLabels != null)
			{
				if(dataLabels == null)
					dataLabels = new Ui.ScalableViews.ScalableForm(this);
				dataLabels.CopyFrom(sourceChart.dataLabels);
			}
			// Assigned directly rather than through ChartType, so InitializeChartType does not run
			// and the groups copied above are kept.
			this.chartType = sourceChart.chartType;
			
			if(sourceChart.dataTable != null)
			{
				this.dataTable = new ChartData2.ChartDataTable(this);
				this.dataTable.CopyFrom(sourceChart.dataTable);
			}
			else
				this.dataTable = null;
			
			if(sourceChart.xLabels != null)
			{
				if(this.xLabels == null)
					xLabels = new aq.AxisTitle(this);
				xLabels.CopyFrom( sourceChart.xLabels , oCloner);
			}
			else
				this.xLabels = null;

			this.yAxis.CopyBoundsFrom(sourceChart.yAxis);
			this.seriesCells.CopyCellsFrom(sourceChart.seriesCells , oCloner);
			
			this.rotation	= sourceChart.rotation;
			this.autoRotateAngle	= sourceChart.autoRotateAngle;
			this.autoScaling	= sourceChart.autoScaling;
			this.perspective	= sourceChart.perspective;
			this.rightAngleAxes	= sourceChart.rightAngleAxes;
			this.elevation	= sourceChart.elevation;
			this.heightPercent	= sourceChart.heightPercent;
			if(sourceChart.axisArea != null)
			{
				this.axisArea = new cjl.ChartWall(this);
				this.axisArea.CopyWallFrom( sourceChart.axisArea);	
			}	
			else
				this.axisArea = null;
			if(sourceChart.chartLine != null)
			{
				this.chartLine = new bvx.LineInfo(this);
				this.chartLine.CopyFillAndLineFrom(sourceChart.chartLine);
			}
			else
				this.chartLine = null;
			this.chartFlags	= sourceChart.chartFlags;
			if(sourceChart.items != null && sourceChart.items.Count != 0)
			{
				// Cleared first so the Items getter builds a fresh list bound to this chart before
				// the source items are copied in.
				this.items = null;
				this.Items.CopyItemsFrom( sourceChart.Items, oCloner);
			}
			else
				this.items = null;

			// Cleared so AxisOptions creates a new page setup, with color mode reset, before
			// copying. A source without one leaves this chart without one.
			this.pageSetup = null;
			if(sourceChart.pageSetup != null)
				this.AxisOptions.CopyFrom( sourceChart.pageSetup , oCloner);
			this.chartTitle = sourceChart.chartTitle;
			this.hasPlotArea = sourceChart.hasPlotArea;
			this.cutOff = sourceChart.cutOff;
			this.maxValue = sourceChart.maxValue;
		}

		#endregion

		/// <summary>
		/// Gets the line information of the chart; it is created for 3-D charts.
		/// </summary>
		public bvx.LineInfo ChartLine
		{
			get
			{
				// Created on demand only for 3-D types. Otherwise this returns null unless a line
				// already exists, for example one from EnsuredChartLine.
				if(App.Windows.WindowCollection.IsSpecialKind(chartType))
				{
					if( this.chartLine == null )
						this.chartLine = new bvx.LineInfo( this);
				}
				return chartLine;
			}
		}

		internal bvx.LineInfo EnsuredChartLine
		{
			get
			{
				if(this.chartLine == null)
					this.chartLine = new bvx.LineInfo( this);
				return this.chartLine;
			}
		}
		internal bvx.LineInfo ChartLineIfAvailable
		{
			get{ return this.chartLine;}
		}

		/// <summary>
		/// <para>Gets the  values indicating whether the chart has X axis elements.</para>
		/// </summary>
		public cjl.ChartWall XAxisArea
		{
			get
			{
				// XAxisArea, YAxisArea and their Internal and Peek variants all share the single
				// axisArea field.
				if(App.Windows.WindowCollection.IsSpecialKind(chartType))
				{
					if( this.axisArea == null)
						this.axisArea = new cjl.ChartWall(this);
				}
				return axisArea;
			}
		}
		/// <summary>
		/// <para>Gets the  values indicating whether the chart has Y axis elements.</para>
		/// </summary>
		public cjl.ChartWall YAxisArea
		{
			get
			{
				if(App.Windows.WindowCollection.IsSpecialKind(chartType))
				{
					if( this.axisArea == null)
						this.axisArea = new cjl.ChartWall(this);
				}
				return axisArea;
			}
		}
		/// <summary>
		/// <para>Gets the  values indicating whether the chart has Z axis elements.</para>
		/// </summary>
		public cjl.ChartWall ZAxisArea
		{
			get
			{
				if(App.Windows.WindowCollection.IsSpecialKind(chartType))
				{
					if( this.zAxisArea == null)
						this.zAxisArea = new cjl.ChartWall(this);
				}
				return zAxisArea;
			}
		}
		internal cjl.ChartWall PeekXAxisArea()
		{
			return axisArea;
		}
		internal cjl.ChartWall PeekYAxisArea()
		{
			return this.axisArea;
		}
		/// <summary>
		/// Unlike XAxisArea, this creates the area for any chart type.
		/// </summary>
		internal cjl.ChartWall XAxisAreaInternal
		{
			get
			{
				if(this.axisArea == null)
					this.axisArea = new cjl.ChartWall(this);
				return this.axisArea;
			}
		}

		internal cjl.ChartWall PeekZAxisArea()
		{
			return zAxisArea;
		}
		internal cjl.ChartWall ZAxisAreaInternal
		{
			get
			{
				if(this.zAxisArea == null)
					this.zAxisArea = new cjl.ChartWall(this);
				return this.zAxisArea;
			}
		}

		internal cjl.ChartWall YAxisAreaInternal
		{
			get
			{
				if(this.axisArea == null)
					this.axisArea = new cjl.ChartWall(this);
				return this.axisArea;
			}
		}

		/// <summary>
		/// <para>Gets the values indicating whether the chart should reserve space for
		/// the major units of 3D chart.</para>
		/// </summary>
		public bool AutoScaling
		{
			get
			{
				// The getter itself clears the flag for non-3-D types, so a stored true is lost
				// once the type stops being 3-D.
				if(!App.Windows.WindowCollection.IsSpecialKind(chartType))
					autoScaling = false;
				return autoScaling;
			}
			set
			{
				// Ignored for non-3-D types.
				if(App.Windows.WindowCollection.IsSpecialKind(chartType))
					autoScaling = value;
			}
		}

		/// <summary>
		/// <para>Gets or sets the chart radar rotation angle.</para>
		/// </summary>
		public int RadarRotationAngle
		{
			get{ return this.rotation;}
			set
			{
				// 3-D bar types allow 0..44; all other types allow 0..360.
				if(chartType == ckw.ActionCode.Bar3DStacked100 || chartType == ckw.ActionCode.Bar3DClustered ||
					chartType == ckw.ActionCode.Bar3DStacked)
				{
					if( value < 0 || value > 44)
						throw new ArgumentException();
					this.rotation = value;
					return;
				}
				if( value >= 0 && value <= 360)
					this.rotation = value;
				else
					throw new ArgumentException();
			}
		}

		/// <summary>
		/// <para>Gets the object model to access the Rotation Angle of the chart.</para>
		/// </summary>
		[Browsable(false),EditorBrowsable(EditorBrowsableState.Never), 
		 Obsolete("Use Chart.RotationAngle property instead.")]
		public int RotationAngleDeprecated
		{
			get{return rotation;}
			set{RadarRotationAngle = value;}
		}

		/// <summary>
		/// <para>Gets a value indicating the chart elevation angle.</para>
		/// </summary>
		public int Elevation
		{
			get{return elevation;}
			set
			{
				// 3-D bar types allow 0..44; all other types allow -90..90.
				if(chartType == ckw.ActionCode.Bar3DStacked100 || chartType == ckw.ActionCode.Bar3DClustered ||
					chartType == ckw.ActionCode.Bar3DStacked)
				{
					if( value < 0 || value > 44)
						throw new ArgumentException();
					this.elevation = value;
					return;
				}
				if( value >= -90 && value <= 90)
					this.elevation = value;
				else
					throw new ArgumentException();
			}
		}

		/// <summary>
		/// <para>Gets a value indicating whether the chart has perspective view.</para>
		/// </summary>
		public bool Perspective
		{
			get{ return this.perspective;}
			set{ this.perspective = value;}
		}

		/// <summary>
		/// <para>Gets the value indicating whether the chart is a RightAngleAxes.</para>
		/// </summary>
		public bool RightAngleAxes
		{
			get{ return this.rightAngleAxes;}
			set{ this.rightAngleAxes = value;}
		}
		/// <summary>
		/// <para>Gets or sets the chart height based on width.</para>
		/// </summary>
		public short HeightBasedOnWidth
		{
			get{ return this.heightPercent;}
			set
			{
				// The range is 5..500 inclusive.
				if( value < 5 || value > 500)
				throw new bap.FormulaException(hn.ErrorCode.InvalidValue, 
					Config2.FeatureFlags.atbh(172408));
				this.heightPercent = value;
			}
		}
		/// <summary>
		/// <para>Gets the distance between objects and their horizontal label axes.</para>
		/// </summary>
		public short Depth
		{
			get{return this.depth;}
			set
			{
				if(value < 0 || value > 100)
					throw new bap.FormulaException(hn.ErrorCode.InvalidValue, 
						Config2.FeatureFlags.atbh(172502));
				this.depth = value;
			}
		}
		/// <summary>
		/// <para>Gets a value indicating whether the chart is a 3D chart.</para>
		/// </summary>
		public bool Is3D
		{
			get{ return App.Windows.WindowCollection.IsSpecialKind(chartType);}
		}
		/// <summary>
		/// <para>Gets or sets the angle from auto rotate.</para>
		/// </summary>
		public int AngleFromAutoRotate
		{
			get{return autoRotateAngle;}
			set
			{
				// The range is 20..2000 inclusive.
				if( value < 20 || value> 2000)
					throw new System.ArgumentException();
				autoRotateAngle = value;
			}
		}
		/// <summary>
		/// <para>Dsepicts the chart to an image.</para>
		/// </summary>
		/// <returns>An object of type Bitmap</returns>
		public Bitmap ConvertToInstanceOfExcelBmpApp()
		{
			// Each call creates and disposes its own exporter. Null means default export options.
			using( ChartExport3.ChartImageExporter renderer = new ChartExport3.ChartImageExporter(null))
			{
				return renderer.RenderBitmap(this);
			}
		}

		/// <summary>
		/// <para>Dsepicts the chart to an image.</para>
		/// </summary>
		public void ConvertToInstanceOfExcelBmpApp(string path)
		{
			using( ChartExport3.ChartImageExporter renderer = new ChartExport3.ChartImageExporter(null))
			{
				 renderer.SaveByExtension(path , this);
			}
		}
		/// <summary>
		/// <para>Dsepicts the chart to an image.</para>
		/// </summary>
		public void ConvertToInstanceOfExcelBmpApp(string path , ImageFormat format)
		{
			using( ChartExport3.ChartImageExporter renderer = new ChartExport3.ChartImageExporter(null))
			{
				renderer.SaveWithFormat( path , format , this);
			}
		}
		/// <summary>
		/// <para>Dsepicts the chart to an image.</para>
		/// </summary>
		public void ConvertToInstanceOfExcelBmpApp(string path , long quality)
		{
			using( ChartExport3.ChartImageExporter renderer = new ChartExport3.ChartImageExporter(null))
			{
				renderer.SaveJpegFile( path, quality , this);
			}
		}
		/// <summary>
		/// <para>Dsepicts the chart to an image.</para>
		/// </summary>
		public void ConvertToInstanceOfExcelBmpApp(System.IO.Stream stream , long quality)
		{
			using( ChartExport3.ChartImageExporter renderer = new ChartExport3.ChartImageExporter(null))
			{
				renderer.WriteJpegStream( stream , quality , this);
			}
		}
		/// <summary>
		/// <para>Dsepicts the chart to an image.</para>
		/// </summary>
		public void ConvertToInstanceOfExcelBmpApp(System.IO.Stream stream ,ImageFormat format)
		{
			using( ChartExport3.ChartImageExporter renderer = new ChartExport3.ChartImageExporter(null))
			{
				renderer.WriteStream(stream , format , this);
			}
		}
		/// <summary>
		/// <para>Depicts the chart to an image using the device decive specified by the passed in
		/// parameter.</para>
		/// </summary>
		/// <param name="metaData">
		/// <para>An export options object which specifies the properties of the metadata (device
		/// context) to be applied when rendering chart to an image.</para>
		/// </param>
		/// <returns>
		/// <para>Returns the chart image.</para>
		/// </returns>
		public Bitmap ConvertToInstanceOfExcelBmpApp(boh.ExportOptions metaData)
		{
			using( ChartExport3.ChartImageExporter renderer = new ChartExport3.ChartImageExporter(metaData))
			{
				return renderer.RenderBitmap(this);
			}
		}

		/// <summary>
		/// <para>Dsepicts the chart to an image.</para>
		/// </summary>
		public void ConvertToInstanceOfExcelBmpApp(string path , boh.ExportOptions metaData)
		{
			using( ChartExport3.ChartImageExporter renderer = new ChartExport3.ChartImageExporter(metaData))
			{
				renderer.SaveByExtension( path , this);
			}
		}

		/// <summary>
		/// <para>Depict the chart to an image using the device context passed in through the frist parameter
		/// and then write the resulting image to the specified stream in the format the 
		/// indicated by the second parameter. </para> 
		/// </summary>
		/// <param name="outputStream">
		/// <para> The stream the image will be written to.</para>
		/// </param>
		/// <param name="metaData">
		/// <para>An export options object which specifies the properties of the metadata (device context) to be applied when rendering 
		/// chart to an image.</para>
		/// </param>
		public void ConvertToInstanceOfExcelBmpApp(System.IO.Stream outputStream , boh.ExportOptions metaData)
		{
			// The image format comes from the options, not from the stream or a path extension.
			ImageFormat format = metaData.GetImageFormat();
			using( ChartExport3.ChartImageExporter renderer = new ChartExport3.ChartImageExporter(metaData))
			{
				renderer.WriteStream(outputStream , format , this);
			}
		}
	
		#region AutoRefreshUpdateMethods
		
		internal ArrayList AllSeriesList
		{
			get{
				   if(this.seriesFormats == null)
					   seriesFormats = new ArrayList();
				   return seriesFormats;
			   }
		}
		internal void ApplyFormat( App.Formatting2.CellFormat format , ArrayList cFmtList)
		{
			// Plot-tagged formats share indexes through the series placement list. All others are
			// deduplicated against cpkList.
			if(format.HasPlotTag())
				this.AddNewFormatOfSeriesCondition(format , cFmtList);
			else
				this.UpdateChartFormatListToChart(format , cFmtList);
		}

		internal void UpdateChartFormats( ArrayList cpkList)
		{
			// No format indexes are assigned when the workbook's method_24 reports true.
			if(this.workbook.GetWorkbook().IsModernLayout())
				return;
			// pendingFormats lives only for this call. It is created before the sub-elements are
			// visited and dropped afterwards.
			this.pendingFormats = new ArrayList();
			if(this.seriesFormats == null)
				this.seriesFormats = new ArrayList();
			this.UpdateChartFormatInSubElements(cpkList);
			this.pendingFormats = null;
			// Items are notified only after all format indexes are final.
			if(this.items != null)
				this.items.MarkTextChanged();
		}

		internal void AddNewFormatOfSeriesCondition(App.Formatting2.CellFormat newFormat , ArrayList cpkList)
		{
			if(Config2.FeatureFlags.atbg(4804))
			{
				Packets.Placement.PlacementInfo newFC = (Packets.Placement.PlacementInfo)newFormat.GetTag();
				if( newFC == null)
					return;
				foreach( Packets.Placement.PlacementInfo cfm in this.seriesFormats)
				{
					if( cfm.Matches( newFC , newFormat))
					{
						// The new placement takes the index of the matching existing placement, so
						// both resolve to the same format entry.
						newFormat.SetSourceIndex( cfm.aoay);
						newFC.aoay = newFormat.GetSourceIndex();
						return;
					}
				}
				// Not found among the series placements, so it is appended. Its 1-based index (the
				// new Count) is stored on both the format and its placement.
				cpkList.Add( newFormat);
				newFormat.SetSourceIndex( cpkList.Count);

				Packets.Placement.PlacementInfo tempFC = (Packets.Placement.PlacementInfo)newFormat.GetTag();			
				this.seriesFormats.Add(  tempFC);

				tempFC.aoay= newFormat.GetSourceIndex();
			}
		}

		internal int AddNewFormatIndentCondition( App.Formatting2.CellFormat newFormat , ArrayList cpkList
			,  int siv,  ref bool seed)
		{
			int i;
			if(Config2.FeatureFlags.atbg(4808))
				i = 1;
			else
			{
				seed = false;
				i = siv;
			}
			for( ; i < cpkList.Count; i++)
			{
				App.Formatting2.CellFormat fCurr = (App.Formatting2.CellFormat)cpkList[i];
				// A format is never matched against another format that carries the same plot tag
				// object.
				if(newFormat.HasPlotTag() && fCurr.HasPlotTag() && 
					object.ReferenceEquals(newFormat.GetTag() , fCurr.GetTag()))
					continue;
				if(newFormat.EqualsWithTint(fCurr))
				{
					newFormat.SetSourceIndex( fCurr.GetSourceIndex());
					return i;
				}
			}
			// Source indexes are 1-based positions in cpkList. Example: with 3 entries and no
			// match, the format lands at position 3, gets source index 4, and 3 is returned.
			cpkList.Add( newFormat);
			newFormat.SetSourceIndex( cpkList.Count);
			

			seed = true;
			return i;
		}

		internal void UpdateChartFormatListToChart( App.Formatting2.CellFormat newFormat , ArrayList cpkList)
		{
			if(Config2.FeatureFlags.atbg(4812))
				return;
			// pendingFormats is non-null only inside UpdateChartFormats, so this method must only
			// run from there.
			foreach( App.Formatting2.CellFormat fCurr in this.pendingFormats)
			{
				if(fCurr.EqualsWithTint(newFormat))
				{
					newFormat.SetSourceIndex( fCurr.GetSourceIndex());
					return;
				}
			}
			bool seed = false;
			bool inUse = false;
			int cpkIndex = -1; 
			while(true)
			{
				// Each pass resumes the search one past the previous match. A match is rejected
				// while a series placement already owns its source index. The loop ends when a
				// match is free or when the format was appended (seed is true). Example: equal
				// formats at 2 and 5, and index 3 is owned, so the pass at 2 is rejected and the
				// pass from 3 finds 5.
				cpkIndex = this.AddNewFormatIndentCondition( newFormat , cpkList , cpkIndex + 1 
					, ref seed);
				if( seed)
					break;
				foreach( Packets.Placement.PlacementInfo cfc in this.seriesFormats)
				{
					if(cfc.aoay == newFormat.GetSourceIndex())
					{
						inUse = true;
						break;
					}
				}
				if( !inUse)
					break;
				inUse = false;
			}
			// Later equal formats in the same UpdateChartFormats run reuse this index from
			// pendingFormats without rescanning cpkList.
			pendingFormats.Add( newFormat);
		}

		/// <summary>
		/// Returns the first placement with this index, or null when none exists or the list was
		/// never created.
		/// </summary>
		internal Packets.Placement.PlacementInfo FindSeriesFormat( int cfcIndex)
		{
			if( this.seriesFormats ==null)
				return null;
			foreach( Packets.Placement.PlacementInfo cfFmt in this.seriesFormats)
			{
				if(cfFmt.aoay == cfcIndex)
					return cfFmt;
			}
			return null;
		}

		/// <summary>
		///Initializes the CFIndexes of all the elements that could be influenced.
		/// </summary>
		/// <param name="cpkList"></param>
		internal void UpdateLegendFormat( ArrayList cpkList)
		{
			if(Config2.FeatureFlags.atbg(4816))
			{
				// Nothing to do when the workbook uses the default kind and the legend has no own
				// font.
				if( this.workbook.GetWorkbook().GetReferenceMode() == bsf.ValueKind.Default && this.legend.GetFont() == null)	
					return;

				if(this.legend.GetFont() != null || this.legend.FontIndex() == -1 || this.legend.GetStyleIndex() == -1)
				{
					if(this.legend.AutoScaleFont)
					{
						App.Formatting2.CellFormat originator = this.legend.Font;
						AddNewFormatOfSeriesCondition( originator , cpkList);
						// Remove followed by Insert(0) moves the tag to the front (Remove does
						// nothing if the tag is absent). The scale-0 copy is inserted afterwards,
						// so it ends up first and the original second.
						this.AllSeriesList.Remove(originator.GetTag());
						this.AllSeriesList.Insert(0, originator.GetTag());

						Packets.Placement.PlacementInfo tempFC1 = new Packets.Placement.PlacementInfo( this , 0 , false);
						tempFC1.CopyFrom( (Packets.Placement.PlacementInfo)originator.GetTag());
						// The copy differs from the legend font only in Scale = 0. Both variants
						// get their own format index.
						tempFC1.Scale = 0;
						App.Formatting2.CellFormat temp = new App.Formatting2.CellFormat( this.WorkbookContainer , tempFC1 , true);
						temp.CopyFrom(originator);
						temp.SetTag(tempFC1);
						AddNewFormatOfSeriesCondition( temp , cpkList);
						this.AllSeriesList.Remove(temp.GetTag());
						this.AllSeriesList.Insert(0, temp.GetTag());
						// The legend keeps the index of the original font, not of the scale-0
						// copy.
						this.legend.SetColorIndex( this.legend.Font.GetSourceIndex());
					}
					else
					{
						ApplyFormat( this.legend.Font , cpkList);
						this.legend.SetColorIndex( this.legend.Font.GetSourceIndex());
					}

					this.legend.SetColorIndex(-1);
				}
			}
		}

		internal void UpdateChartFormatInSubElements( ArrayList cpkList)
		{
			if(Config2.FeatureFlags.atbg(4820))
			{
			// Formats get indexes in the order they are visited here, so reordering these calls
			// changes the source indexes assigned.
			this.UpdateLegendFormat(cpkList);
			if(showDataTable && dataTable != null && dataTable.ResolveTextStyle() != null)
				this.ApplyFormat(dataTable.ResolveTextStyle() , cpkList);
			this.UpdateChartFormatInLabels( xLabels , cpkList);
			if(dataLabels != null)
			{
				this.UpdateChartFormatInWorkbook(dataLabels , cpkList);
				// Per-entry legend label formats are collected only while the legend is shown.
				if(showLegend && dataLabels.PeekChildCollection() != null)
				{
					LegendCollections.LegendEntryCollection seriesLabels = dataLabels.GetChildCollection();
					for( int i = 0; i < seriesLabels.Count ; i++)
					{
						Legends.LegendEntry entry = seriesLabels.GetAt(i);
						if(entry != null && entry.ResolveTextStyle() != null)
							this.ApplyFormat( entry.ResolveTextStyle() , cpkList);
					}
				}
			}
			this.UpdateChartFormatInWorkbook( chartTitleAxis , cpkList);
			this.UpdateChartFormatInWorkbook( xAxisTitle, cpkList);
			this.UpdateChartFormatInWorkbook( yAxisTitle , cpkList);
			this.UpdateChartFormatInWorkbook(CategoryAxisTitle , cpkList);
			this.UpdateSwitchedAxisTitleInclusion( xAxisTitle , YAxisTitle , cpkList);
			if(PeekZAxisTitle() != null)
			    this.UpdateChartFormatInWorkbook(PeekZAxisTitle() , cpkList);
			for(int i = 0;i<this.seriesCells.Count; i++)
			{
				ae.Cell series = this.seriesCells.Get( i);
				this.UpdateChartFormatInWorkbook(series.GetRule() , cpkList);
				if(series.PeekConnectors() != null)
				{
					App.Collections3.IndexedEntryList dct = series.GetPoints();
					for(int j = 0; j < dct.Count; j++)
							this.UpdateChartFormatInWorkbook( dct.GetAt( j).GetRule(), cpkList);
				}
				if( series.GetTrendlines() != null && series.GetSeries().Count != 0)
				{
					for( int jj = 0; jj < series.GetSeries().Count; jj++)
					{
						ChartModel.ChartSeries dpkFmt = series.GetSeries().GetSeries(jj);
						this.UpdateChartFormatInWorkbook(dpkFmt.PeekDataLabels(), cpkList);
					}
				}
			}
			}
		}

		internal void UpdateChartFormatInLabels( aq.AxisTitle labels, ArrayList cpkList)
		{
			if(Config2.FeatureFlags.atbg(4824))
				return;
			if(labels!= null)
			{
				if(labels.GetFont() != null)
				{
					this.ApplyFormat(labels.Font , cpkList);
					labels.SetColorIndex( labels.Font.GetSourceIndex());
				}
				if(labels.GetCharacterRuns() != null)
				{
					if(labels.GetFont() == null && labels.FontIndex() == -1)
						this.ApplyFormat(labels.Font , cpkList);
					foreach( Spreadsheet.Columns.ColumnInfo dps in labels.GetCharacterRuns())
						if(dps.PeekStyle() != null)
							this.ApplyFormat(  dps.PeekStyle() , cpkList);
				}
			}
		}
		/// <param name="labels"></param>
		/// <param name="cpkList"></param>
		internal void UpdateChartFormatInWorkbook( bgt.FontInfo2 labels, ArrayList cpkList)
		{
			if(labels != null)
			{
				if(labels.GetFont() != null)
				{
					this.ApplyFormat(labels.Font , cpkList);
					labels.SetColorIndex( labels.Font.GetSourceIndex());
				}
			}
		}

		internal void UpdateChartFormatInWorkbook( Charting.Axes.Axis chartObject, ArrayList cpkList)
		{
			if(chartObject == null)
				return;
			if(chartObject.TickLabelsInternal() != null && chartObject.TickLabels.TextFormatterInternal() != null)
			{
				this.ApplyFormat(chartObject.TickLabels.TextFormatter , cpkList);
				chartObject.TickLabels.StyleIndex = chartObject.TickLabels.TextFormatter.GetSourceIndex();
			}
			if(chartObject.AxisLineInternal() != null && chartObject.AxisLineInternal().GetFont() != null)
			{
				this.ApplyFormat( chartObject.AxisLine.Font , cpkList);
				chartObject.AxisLine.SetColorIndex( chartObject.AxisLine.Font.GetSourceIndex());
			}
			this.UpdateChartFormatInLabels(  chartObject.TitleInternal() , cpkList);
		}
		
		internal void UpdateSwitchedAxisTitleInclusion( Charting.Axes.Axis axisTitleOne, 
			Charting.Axes.Axis axisTitleTwo , ArrayList cpkList)
		{
			if(Config2.FeatureFlags.atbg(4828))
			{
				// Only a Value axis with a nonzero tick label position and a visible axis line
				// contributes its font.
				bool include1 = axisTitleOne.AxisType == bvf.AxisType.Value &&
					axisTitleOne.TickLabelPosition != 0 && axisTitleOne.IsAxisLineVisible;
				App.Formatting2.CellFormat font = null;
				if( include1)
				{
					font = axisTitleOne.AxisLine.Font;
					this.ApplyFormat( font , cpkList);
					// An auto-scaled font also records its index on its placement, so
					// FindSeriesFormat can find it.
					if(axisTitleOne.AxisLine.AutoScaleFont)
						((Packets.Placement.PlacementInfo)font.GetTag()).aoay = font.GetSourceIndex();
					axisTitleOne.AxisLine.SetColorIndex( font.GetSourceIndex());
				}
				bool include2 = axisTitleTwo.AxisType == bvf.AxisType.Value &&
					axisTitleTwo.TickLabelPosition != 0 && axisTitleTwo.IsAxisLineVisible;
				if(include2)
				{
					font = axisTitleTwo.AxisLine.Font;
					this.ApplyFormat( font , cpkList);
					if(axisTitleTwo.AxisLine.AutoScaleFont)
						((Packets.Placement.PlacementInfo)font.GetTag()).aoay = font.GetSourceIndex();
					axisTitleTwo.AxisLine.SetColorIndex( font.GetSourceIndex());
				}
			}
		}

		internal void AssignNewTokensToChart()
		{
			if(Config2.FeatureFlags.atbg(4832))
			{
				Charting.Labels2.TickLabels asdControl = this.chartTitleAxis.TickLabelsInternal();
				// Only number formats given as text and not linked to the source data are resolved
				// to a workbook format index.
				if( asdControl != null && asdControl.FormatText != null && !asdControl.IsNumberFormatLinked)
					asdControl.NumberFormatIndexInternal(this.workbook.AddNumberFormat( asdControl.FormatText));
				asdControl = this.xAxisTitle.TickLabelsInternal();
				if( asdControl != null && asdControl.FormatText != null && !asdControl.IsNumberFormatLinked)
					asdControl.NumberFormatIndexInternal(this.workbook.AddNumberFormat( asdControl.FormatText));
				asdControl = this.YAxisTitle.TickLabelsInternal();
				if( asdControl != null && asdControl.FormatText != null && !asdControl.IsNumberFormatLinked)
					asdControl.NumberFormatIndexInternal(this.workbook.AddNumberFormat( asdControl.FormatText));
				if( this.PeekZAxisTitle() != null)
				{
					asdControl = this.PeekZAxisTitle().TickLabelsInternal();
					if( asdControl != null && asdControl.FormatText != null && !asdControl.IsNumberFormatLinked)
						asdControl.NumberFormatIndexInternal(this.workbook.AddNumberFormat( asdControl.FormatText));
				}
				asdControl = this.CategoryAxisTitle.TickLabelsInternal();
				if( asdControl != null && asdControl.FormatText != null && !asdControl.IsNumberFormatLinked)
					asdControl.NumberFormatIndexInternal(this.workbook.AddNumberFormat( asdControl.FormatText));
				foreach( ae.Cell series in this.seriesCells)
				{
					bmj.ConditionalRule xyValues = null;
					if(series.PeekConnectors() != null)
					{
						ArrayList xValues = series.PeekConnectors().Items;
						foreach( bge.ConnectorHost elem in xValues)
							if(elem.GetRule() != null && elem.GetRule().HasNumberFormat())
							{
								xyValues = elem.GetRule();
								if(!xyValues.IsLinkedToSource() && xyValues.GetFormatCode() != null)
									xyValues.SetFormatIndexQuiet( this.workbook.AddNumberFormat( xyValues.GetFormatCode()));
							}
					}
					xyValues = series.GetRule();
					if( xyValues != null && xyValues.HasNumberFormat() && !xyValues.IsLinkedToSource()
						&& xyValues.GetFormatCode() != null)
						xyValues.SetFormatIndexQuiet( this.workbook.AddNumberFormat( xyValues.GetFormatCode()));
				}
			}
		}

		public string ChartTitleObjectText
		{
			get{ return this.ChartArea.GetTypeName();}
			set{ this.ChartArea.SetName(value);}
		}
		public yg.Direction LinkedData
		{
			get{return this.ChartArea.GetEditMode();}
			set
			{
				this.ChartArea.SetPlacement(value);
			}
		}
	
		public App.Printing.PageSetup AxisOptions
		{
			get
			{
				if(this.pageSetup == null)
				{
					this.pageSetup = new App.Printing.PageSetup( this.sheet);
					this.pageSetup.ResetColorMode();
				}
				return this.pageSetup;
			}
		}

		internal double CutOff
		{
			get{ return this.cutOff;}
			set{ this.cutOff = value;}
		}
		internal double MaxValue
		{
			get{ return this.maxValue;}
			set{ this.maxValue = value;}
		}
		#endregion

		internal void AddUnknownRecords()
		{
			if( Config2.FeatureFlags.atbg(4836))
				return;
			// Both methods below touch the same fields in the same order; one encodes and the
			// other decodes, so a field added to one belongs in the other.
			if(this.PeekItems() != null && this.PeekItems().Count > 0)
				this.Items.EncodeFormulas();
			aq.AxisTitle lv = this.PeekXLabels();
			if( lv != null && lv.CompiledLinkedSource != null)
				lv.CompiledLinkedSource = App.Transcoding.Transcoder.Encode(lv.CompiledLinkedSource , -1 , 0 , 0 , false);
			lv = this.chartTitleAxis.TitleInternal();
			if( lv != null && lv.CompiledLinkedSource != null)
				lv.CompiledLinkedSource = App.Transcoding.Transcoder.Encode(lv.CompiledLinkedSource, -1 , 0 , 0 , false);
			lv = this.xAxisTitle.TitleInternal();
			if( lv != null && lv.CompiledLinkedSource != null)
				lv.CompiledLinkedSource = App.Transcoding.Transcoder.Encode(lv.CompiledLinkedSource, -1 , 0 , 0 , false);

			for(int i=0; i<this.seriesCells.Count ; i++)
			{
				ae.Cell series = this.seriesCells.Get(i);
				object valueRecords = series.GetNameData();
				if( valueRecords != null && valueRecords is byte[])
				{
					byte[] recordWithFure = (byte[])valueRecords;
					series.SetNameData( App.Transcoding.Transcoder.Encode(recordWithFure , -1, 0 , 0, false));
				}
				// The cast throws InvalidCastException if the reference is not this renderer type.
				if(series.GetCategories() != null)
					series.SetCategories(((aal.LegacyRenderer)series.GetCategories()).ToModern());
				if(series.GetValues() != null)
					series.SetValues(((aal.LegacyRenderer)series.GetValues()).ToModern());
				if(series.GetBubbleSizes() != null)
					series.SetBubbleSizes(((aal.LegacyRenderer)series.GetBubbleSizes()).ToModern());
				if(series.PeekXErrorBar() != null)
				{
					ChartDataSources.ChartDataSource series1 = series.PeekXErrorBar();
					if(series1.GetLabelRange() != null)
						series1.SetLabelRange(((aal.LegacyRenderer)series1.GetLabelRange()).ToModern());
					if(series1.GetValueRange() != null)
						series1.SetValueRange(((aal.LegacyRenderer)series1.GetValueRange()).ToModern());
				}
				if(series.PeekYErrorBar() != null)
				{
					ChartDataSources.ChartDataSource series2 = series.PeekYErrorBar();
					if(series2.GetLabelRange() != null)
						series2.SetLabelRange(((aal.LegacyRenderer)series2.GetLabelRange()).ToModern());
					if(series2.GetValueRange() != null)
						series2.SetValueRange(((aal.LegacyRenderer)series2.GetValueRange()).ToModern());
				}
				if(series.PeekConnectors() != null)
				{
					ArrayList reads = series.PeekConnectors().Items;
					for(int j = 0; j < reads.Count; j++)
					{
						bge.ConnectorHost value = (bge.ConnectorHost)reads[j];
						if(value.GetRule() != null)
						{
							bmj.ConditionalRule rValues = value.GetRule();
							if(rValues.snk != null)
								rValues.snk = App.Transcoding.Transcoder.Encode(rValues.snk, -1 , 0 , 0, false);
						}
					}
				}
			}
		}

		internal void RemoveUnknownRecords()
		{
			if( Config2.FeatureFlags.atbg(4840))
				return;
			if(this.PeekItems() != null && this.PeekItems().Count > 0)
				this.Items.DecodeFormulas();
			aq.AxisTitle lv = this.PeekXLabels();
			if( lv != null && lv.CompiledLinkedSource != null)
				lv.CompiledLinkedSource = App.Recoding.BlockTranscoder.Decode(lv.CompiledLinkedSource , -1);
			lv = this.chartTitleAxis.TitleInternal();
			if( lv != null && lv.CompiledLinkedSource != null)
				lv.CompiledLinkedSource = App.Recoding.BlockTranscoder.Decode(lv.CompiledLinkedSource, -1);
			lv = this.xAxisTitle.TitleInternal();
			if( lv != null && lv.CompiledLinkedSource != null)
				lv.CompiledLinkedSource = App.Recoding.BlockTranscoder.Decode(lv.CompiledLinkedSource, -1);
			for(int i=0; i<this.seriesCells.Count ; i++)
			{
				ae.Cell series = this.seriesCells.Get(i);
				object valueRecords = series.GetNameData();
				if( valueRecords != null && valueRecords is byte[])
				{
					byte[] recordWithFure = (byte[])valueRecords;
					series.SetNameData( App.Recoding.BlockTranscoder.Decode(recordWithFure , -1));
				}
				if(series.GetCategories() != null)
					series.SetCategories(((afq.ModernRenderer)series.GetCategories()).ToLegacy());
				if(series.GetValues() != null)
					series.SetValues(((afq.ModernRenderer)series.GetValues()).ToLegacy());
				if(series.GetBubbleSizes() != null)
					series.SetBubbleSizes(((afq.ModernRenderer)series.GetBubbleSizes()).ToLegacy());
				if(series.PeekXErrorBar() != null)
				{
					ChartDataSources.ChartDataSource series1 = series.PeekXErrorBar();
					if(series1.GetLabelRange() != null)
						series1.SetLabelRange(((afq.ModernRenderer)series1.GetLabelRange()).ToLegacy());
					if(series1.GetValueRange() != null)
						series1.SetValueRange(((afq.ModernRenderer)series1.GetValueRange()).ToLegacy());
				}
				if(series.PeekYErrorBar() != null)
				{
					ChartDataSources.ChartDataSource series2 = series.PeekYErrorBar();
					if(series2.GetLabelRange() != null)
						series2.SetLabelRange(((afq.ModernRenderer)series2.GetLabelRange()).ToLegacy());
					if(series2.GetValueRange() != null)
						series2.SetValueRange(((afq.ModernRenderer)series2.GetValueRange()).ToLegacy());
				}
				if(series.PeekConnectors() != null)
				{
					ArrayList reads = series.PeekConnectors().Items;
					for(int j = 0; j < reads.Count; j++)
					{
						bge.ConnectorHost value = (bge.ConnectorHost)reads[j];
						if(value.GetRule() != null)
						{
							bmj.ConditionalRule rValues = value.GetRule();
							if(rValues.snk != null)
								rValues.snk = App.Recoding.BlockTranscoder.Decode(rValues.snk, -1);
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes the page setup records of the chart.
		/// </summary>
		internal void WritePageSetup( BinaryIo.ByteStreamWriter oStream)
		{
			if(Config2.FeatureFlags.atbg(4844))
			{
			// With no page setup, a fixed default block is written and nothing else.
			if( this.pageSetup == null)
			{
				oStream.WriteInt32(20);
				oStream.WriteInt32(21);
				oStream.WriteInt32(131203);
				oStream.WriteInt16Cast(0);
				oStream.WriteInt32(131204);
				oStream.WriteInt16Cast(0);
				return;
			}
			// Drawing objects are written first, and only when some exist.
			if( this.pageSetup.GetDrawingObjectsIfCreated() != null && this.pageSetup.GetDrawingObjectsIfCreated().Count!= 0)
			{
				Sessions2.SessionPacket expectedData = new Sessions2.SessionPacket();
				expectedData.LoadBlob( this.pageSetup.GetDrawingObjectsIfCreated());
				expectedData.WriteBlob(oStream);
			}
			bvk.ChartHeaderFooterRecord minInternal = new bvk.ChartHeaderFooterRecord(true);
			minInternal.SetSections( this.pageSetup.HeaderSections);
			minInternal.WriteTo(oStream);
			
			bvk.ChartHeaderFooterRecord maxInternal = new bvk.ChartHeaderFooterRecord(false);
			maxInternal.SetSections( this.pageSetup.FooterSections);
			maxInternal.WriteTo(oStream);
			
			// Each record is an id, then the payload length (2 for a flag, 8 for a double), then
			// the payload.
			oStream.WriteInt16Cast(131);
			oStream.WriteInt16Cast(2);
			if( this.pageSetup.GetPrintBlackAndWhite())
				oStream.WriteInt16Cast(1);
			else
				oStream.WriteInt16Cast(0);
			oStream.WriteInt16Cast(132);
			oStream.WriteInt16Cast(2);
			if( this.pageSetup.GetPrintRowColHeadings())
				oStream.WriteInt16Cast(1);
			else
				oStream.WriteInt16Cast(0);
			// A margin is written only when its centimetre value is not negative. The value
			// written is the inch form.
			if( this.pageSetup.GetLeftMarginCm() >= 0d)
			{
				oStream.WriteInt16Cast(38);
				oStream.WriteInt16Cast(8);
				oStream.WriteDouble( this.pageSetup.GetLeftMarginInches());
			}
			if( this.pageSetup.GetRightMarginCm() >= 0d)
			{
				oStream.WriteInt16Cast(39);
				oStream.WriteInt16Cast(8);
				oStream.WriteDouble(this.pageSetup.GetRightMarginInches());
			}
			if( this.pageSetup.GetTopMarginCm() >= 0d)
			{
				oStream.WriteInt16Cast(40);
				oStream.WriteInt16Cast(8);
				oStream.WriteDouble(this.pageSetup.GetTopMarginInches());
			}
			if( this.pageSetup.GetBottomMarginCm() >= 0d)
			{
				oStream.WriteInt16Cast(41);
				oStream.WriteInt16Cast(8);
				oStream.WriteDouble(this.pageSetup.GetBottomMarginInches());
			}
			if( this.pageSetup.GetPreservedData() != null)
			{
				aqt.ChartPreservedDataRecord dst = new aqt.ChartPreservedDataRecord();
				dst.SetData(this.pageSetup.GetPreservedData());
				dst.WriteTo(oStream);
			}
			bcu.ChartPageSettingsRecord  dt = new bcu.ChartPageSettingsRecord();
			dt.SetPayload( this.pageSetup.SerializeToBytes());
			dt.WriteTo( oStream);
			}
		}

		internal bex.ChartSourceFormat LinkedRecord
		{
			get{ return linkedRecord;}
			set{ linkedRecord = value;}
		}
		internal global::App.Packets.Flags.FlagsPacket Flags
		{
			get{ return flagsPacket;}
			set{ flagsPacket = value;}
		}

		// The members below give the parts and settings of the chart under the names its readers,
		// writers and renderers use. Each says which property or field above it stands for.

		/// <summary>
		/// The chart itself (the same object the window shows).
		/// </summary>
		internal ChartModel2 Model()
		{
			return this;
		}

		internal br.ChartSeries GetChartObject()
		{
			return this.chartArea;
		}

		internal br.ChartSeries GetChartShape()
		{
			return this.chartArea;
		}

		internal br.ChartSeries GetSizeInfo()
		{
			return this.chartArea;
		}

		internal br.ChartSeries GetBounds()
		{
			return this.chartArea;
		}

		internal br.ChartSeries GetShape()
		{
			return this.chartArea;
		}

		internal br.ChartSeries GetDrawing()
		{
			return this.chartArea;
		}

		internal Spreadsheet7.CellCollection GetSeriesCollection()
		{
			return this.seriesCells;
		}

		internal Spreadsheet7.CellCollection GetCells()
		{
			return this.seriesCells;
		}

		internal ckw.ActionCode GetChartType()
		{
			return this.chartType;
		}

		internal void SetChartType(ckw.ActionCode value)
		{
			this.ChartType = value;
		}

		internal Ui.BoundsControls.BoundsControl GetPlotArea()
		{
			return this.yAxis;
		}

		internal bmg.CurrentControl GetChartArea()
		{
			return this.legend;
		}

		internal aq.AxisTitle GetTitle()
		{
			return this.XLabels;
		}

		internal aq.AxisTitle PeekTitle()
		{
			return this.xLabels;
		}

		internal Charting.Axes.Axis GetCategoryAxis()
		{
			return this.chartTitleAxis;
		}

		internal Charting.Axes.Axis GetValueAxis()
		{
			return this.xAxisTitle;
		}

		internal Charting.Axes.Axis GetSecondaryValueAxis()
		{
			return this.yAxisTitle;
		}

		internal Charting.Axes.Axis GetSecondaryCategoryAxis()
		{
			return this.categoryAxisTitle;
		}

		internal Charting.Axes.Axis GetSeriesAxis()
		{
			return this.ZAxisTitle;
		}

		internal Ui.ScalableViews.ScalableForm GetLegend()
		{
			return this.DataLabelsCollection;
		}

		internal Ui.ScalableViews.ScalableForm PeekLegend()
		{
			return this.dataLabels;
		}

		internal bool HasLegend()
		{
			return this.showLegend;
		}

		internal ChartData2.ChartDataTable GetDataTable()
		{
			return this.DataTable;
		}

		internal bool HasDataTable()
		{
			return this.showDataTable;
		}

		internal void SetHasDataTable(bool value)
		{
			this.showDataTable = value;
		}

		internal Collections7.ItemList rel
		{
			get { return this.chartGroups; }
		}

		internal Collections7.ItemList Groups
		{
			get { return this.chartGroups; }
		}

		internal Collections7.ItemList GetPlotGroups()
		{
			return this.chartGroups;
		}

		internal afe.Workbook2 GetWorkbook()
		{
			return this.workbook;
		}

		internal afe.Workbook2 GetOwner()
		{
			return this.workbook;
		}

		/// <summary>
		/// True when the chart is drawn with depth (a 3-D chart, Is3D): it then has walls, a floor
		/// and a 3-D view.
		/// </summary>
		internal bool HasDepth()
		{
			return this.Is3D;
		}

		/// <summary>
		/// Rebuilds the series of a linked chart whose series list is empty from its source
		/// reference (GetLinkedSource), one series per column as a new chart reads its range.
		/// Nothing is added when there is no source reference.
		/// </summary>
		internal void RestoreSeries()
		{
			if (!this.HasLinkedSource())
				return;
			this.seriesCells.ParseAndAdd(this.sourceReference, true);
		}

		internal Spreadsheet3.Sheet GetSheet()
		{
			return this.sheet;
		}

		internal App.Printing.PageSetup GetPageSetup()
		{
			return this.pageSetup;
		}

		internal App.Printing.PageSetup PageSetup()
		{
			return this.pageSetup;
		}

		internal gl.ItemList GetDrawingObjects()
		{
			return this.Items;
		}

		internal gl.ItemList GetShapes()
		{
			return this.Items;
		}

		/// <summary>
		/// The drawing objects of the chart, which hold the shapes read from its user-shapes part.
		/// </summary>
		internal gl.ItemList GetUserShapes()
		{
			return this.Items;
		}

		/// <summary>
		/// The chart's frame size in points (the scale of the chart records' positions).
		/// </summary>
		internal ChartMetrics GetMetrics()
		{
			return new ChartMetrics(this);
		}

		internal gl.ItemList PeekDrawingObjects()
		{
			return this.items;
		}

		internal void SetCustomData(xg.ChartPrintSize value)
		{
			this.customData = value;
		}

		internal bvx.LineInfo PeekFloor()
		{
			return this.chartLine;
		}

		internal bvx.LineInfo GetFloor()
		{
			return this.EnsuredChartLine;
		}

		internal cjl.ChartWall GetWalls()
		{
			return this.XAxisAreaInternal;
		}

		/// <summary>
		/// The back wall, or null; it shares the walls' field (YAxisArea).
		/// </summary>
		internal cjl.ChartWall PeekWalls()
		{
			return this.axisArea;
		}

		internal cjl.ChartWall PeekBackWall()
		{
			return this.axisArea;
		}

		internal cjl.ChartWall GetBackWall()
		{
			return this.YAxisAreaInternal;
		}

		internal cjl.ChartWall PeekSideWall()
		{
			return this.zAxisArea;
		}

		internal cjl.ChartWall GetSideWall()
		{
			return this.ZAxisAreaInternal;
		}

		internal ble.DataSourceType GetDisplayBlanksAs()
		{
			return this.dataSourceType;
		}

		internal void SetDisplayBlanksAs(ble.DataSourceType value)
		{
			this.dataSourceType = value;
		}

		/// <summary>
		/// True when only visible cells are plotted (PlotVisibleOnly).
		/// </summary>
		internal bool IsPlotVisibleOnly()
		{
			return this.plotVisibleOnly;
		}

		internal void SetPlotVisibleOnly(bool value)
		{
			this.plotVisibleOnly = value;
		}

		internal string GetLinkedSource()
		{
			return this.sourceReference;
		}

		internal string GetSourceFormula()
		{
			return this.sourceReference;
		}

		internal void SetSourceFormula(string value)
		{
			this.sourceReference = value;
		}

		/// <summary>
		/// True when the values come from a linked source, so the cached values are plotted.
		/// </summary>
		internal bool HasLinkedSource()
		{
			return this.sourceReference != null && this.sourceReference.Length > 0;
		}

		/// <summary>
		/// The name of the chart (ChartTitle).
		/// </summary>
		internal string GetChartTitle()
		{
			return this.chartTitle;
		}

		internal bool IsSelected()
		{
			return this.selected;
		}

		internal void SetSelected(bool value)
		{
			this.selected = value;
		}

		/// <summary>
		/// True when dates are serial numbers of the 1904 date system.
		/// </summary>
		internal bool IsDate1904()
		{
			return this.dateSystem1904;
		}

		internal void SetDate1904(bool value)
		{
			this.dateSystem1904 = value;
		}

		/// <summary>
		/// True when the chart area has square corners.
		/// </summary>
		internal bool IsRectangularCornered()
		{
			return this.rectangularCorners;
		}

		internal void SetRectangularCornered(bool value)
		{
			this.rectangularCorners = value;
		}

		/// <summary>
		/// The chart style, 1 to 48 (ChartIndex), or -1 when none was set.
		/// </summary>
		internal int GetExplicitStyle()
		{
			return this.chartIndex == 0 ? -1 : this.chartIndex;
		}

		internal int GetStyle()
		{
			return this.chartIndex == 0 ? 2 : this.chartIndex;
		}

		internal int GetLayoutFlags()
		{
			return this.layoutFlags;
		}

		internal void SetLayoutFlags(byte value)
		{
			this.layoutFlags = value;
		}

		/// <summary>
		/// Position of the chart read from its record, in points.
		/// </summary>
		internal void SetChartX(float value)
		{
			this.chartX = value;
		}

		internal void SetChartY(float value)
		{
			this.chartY = value;
		}

		/// <summary>
		/// Which kind of file the chart was read from (LinkedRecord).
		/// </summary>
		internal bex.ChartSourceFormat GetLinkedRecord()
		{
			return this.linkedRecord;
		}

		internal void SetLinkedRecord(bex.ChartSourceFormat value)
		{
			this.linkedRecord = value;
		}

		/// <summary>
		/// A chart read from a binary file is drawn with the legacy layout.
		/// </summary>
		internal bex.LayoutVersion GetLayoutVersion()
		{
			return this.linkedRecord == bex.ChartSourceFormat.rwn ? bex.LayoutVersion.Legacy : bex.LayoutVersion.Modern;
		}

		internal void SetFlagsPacket(global::App.Packets.Flags.FlagsPacket value)
		{
			this.flagsPacket = value;
		}

		/// <summary>
		/// The report settings kept for the chart (reportConfig).
		/// </summary>
		internal ReportModel.ReportConfig rdv
		{
			get { return this.reportConfig; }
		}

		internal ReportModel.ReportConfig Config
		{
			get { return this.reportConfig; }
			set { this.reportConfig = value; }
		}

		/// <summary>
		/// The records kept for the chart (recordList).
		/// </summary>
		internal ArrayList rdw
		{
			get { return this.recordList; }
			set { this.recordList = value; }
		}

		internal ArrayList GetRecordList()
		{
			if (this.recordList == null)
				this.recordList = new ArrayList();
			return this.recordList;
		}

		/// <summary>
		/// The formats of the series (AllSeriesList).
		/// </summary>
		internal ArrayList GetPlacements()
		{
			return this.AllSeriesList;
		}

		internal Packets.Placement.PlacementInfo GetPlacement(int index)
		{
			return this.FindSeriesFormat(index);
		}

		internal void Refresh(bool valueDoDataUpdate, bool onClone)
		{
			this.RefreshChart(valueDoDataUpdate, onClone);
		}

		// The 3-D view: rotation, elevation, right-angle axes, automatic scaling, height percent,
		// perspective distance, depth percent and gap depth, as the view records store them.

		internal int GetRotation()
		{
			return this.rotation;
		}

		internal void SetRotation(short value)
		{
			this.rotation = value;
		}

		internal int GetElevation()
		{
			return this.elevation;
		}

		internal void SetElevation(short value)
		{
			this.elevation = value;
		}

		internal bool GetRightAngleAxes()
		{
			return this.rightAngleAxes;
		}

		internal void SetRightAngleAxes(bool value)
		{
			this.rightAngleAxes = value;
		}

		internal bool GetAutoScaling()
		{
			return this.AutoScaling;
		}

		internal void SetAutoScaling(bool value)
		{
			this.autoScaling = value;
		}

		internal short rjj()
		{
			return this.heightPercent;
		}

		internal int GetHeightPercent()
		{
			return this.heightPercent;
		}

		internal void SetHeightPercent(short value)
		{
			this.heightPercent = value;
		}

		internal short GetPerspective()
		{
			return this.depth;
		}

		internal void SetPerspective(short value)
		{
			this.depth = value;
		}

		internal int GetDepthPercent()
		{
			return this.autoRotateAngle;
		}

		internal void SetDepthPercent(short value)
		{
			this.autoRotateAngle = value;
		}

		internal int GetGapDepth()
		{
			return this.rotationAngle3D;
		}

		internal void SetGapDepth(short value)
		{
			this.rotationAngle3D = value;
		}

		/// <summary>
		/// Gap between the bar clusters of the first chart group, in percent of a bar.
		/// </summary>
		internal int GetGapWidth()
		{
			if (this.chartGroups == null || this.chartGroups.Count == 0)
				return 150;
			return this.chartGroups.GetAt(0).Spacing;
		}

		/// <summary>
		/// True when the walls of a 3-D chart are drawn flat.
		/// </summary>
		internal void SetWalls2D(bool value)
		{
			this.walls2D = value;
		}

		// The chart as an image; each is the ConvertToInstanceOfExcelBmpApp overload with the same
		// arguments.

		internal Bitmap ToBitmap(boh.ExportOptions options)
		{
			return this.ConvertToInstanceOfExcelBmpApp(options);
		}

		internal Bitmap RenderBitmap(boh.ExportOptions options)
		{
			return this.ConvertToInstanceOfExcelBmpApp(options);
		}

		internal void SaveToStream(System.IO.Stream stream, ImageFormat format)
		{
			this.ConvertToInstanceOfExcelBmpApp(stream, format);
		}

		internal void WriteImageAs(System.IO.Stream stream, ImageFormat format)
		{
			this.ConvertToInstanceOfExcelBmpApp(stream, format);
		}

		internal void WriteToStream(System.IO.Stream stream, boh.ExportOptions options)
		{
			this.ConvertToInstanceOfExcelBmpApp(stream, options);
		}

		internal void WriteImage(System.IO.Stream stream, boh.ExportOptions options)
		{
			this.ConvertToInstanceOfExcelBmpApp(stream, options);
		}

		internal void SaveToFile(string path, boh.ExportOptions options)
		{
			this.ConvertToInstanceOfExcelBmpApp(path, options);
		}

		internal void WriteImageFile(string path, boh.ExportOptions options)
		{
			this.ConvertToInstanceOfExcelBmpApp(path, options);
		}
	}
}
