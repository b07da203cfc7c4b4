namespace Designer{
	/// <summary>
	/// The view settings of a pivot table that its XML and binary readers and writers and its
	/// painter read and set under their own names, and the names the other pieces of the code
	/// give the fields of ProjectDocument.cs. Where two readers name one setting differently
	/// (the XML and the binary pivot definitions), both names reach the same field.
	/// </summary>
	public partial class ProjectDocument{

		/// <summary>
		/// A new, empty pivot table of the sheet that host belongs to: no fields on any axis, the
		/// default bounds from the origin, and no number format precision.
		/// </summary>
		internal ProjectDocument(agg.ChangeList host){
			this.Host = host;
			this.Tables = new cav.SeriesDefinition(this, "");
			this.Attributes = new App.Data.Sheets.SheetState(this);
			this.Properties = new Styles2.CellStyle(this);
			this.Segments = new System.Collections.ArrayList();
			this.Links = new System.Collections.ArrayList();
			this.Styles = new Records5.RecordList();
			this.Tracker = new App.Images.IconImage();
			this.Cells = new App.Collections5.ItemList(this);
			this.Tag = new Grid.Collections.EntryCollection(this);
			this.Precision = -1;
			this.InitializeBounds();
		}

		// ---- the fields of ProjectDocument.cs under the names other code uses ----

		/// <summary>The first header row of the table (rwFirstHead).</summary>
		internal int ogq { get { return this.DataStartX; } set { this.DataStartX = value; } }
		internal int HeaderRow { get { return this.DataStartX; } set { this.DataStartX = value; } }
		internal int HeaderStart { get { return this.DataStartX; } }

		/// <summary>The first data column of the table.</summary>
		internal int ogs { get { return this.DataStartY; } set { this.DataStartY = value; } }
		internal int DataColumn { get { return this.DataStartY; } set { this.DataStartY = value; } }
		internal int DataStart { get { return this.DataStartY; } }
		internal int ColumnBaseIndex { get { return this.DataStartY; } }
		internal int DataOriginY { get { return this.DataStartY; } }

		internal bool ogu { get { return this.IsLoaded; } set { this.IsLoaded = value; } }
		internal bool ohj { get { return this.Suppressed; } set { this.Suppressed = value; } }

		/// <summary>The index of the pivot cache the table reads.</summary>
		internal int ohw { get { return this.AuxIndex; } set { this.AuxIndex = value; } }
		internal int CacheIndex { get { return this.AuxIndex; } set { this.AuxIndex = value; } }

		internal Formatting3.CellStyle[,] ohy { get { return this.BorderGrid; } set { this.BorderGrid = value; } }
		internal Formatting3.CellStyle[,] CellStyles { get { return this.BorderGrid; } set { this.BorderGrid = value; } }
		internal Formatting3.CellStyle[,] ohz { get { return this.DiagonalGrid; } set { this.DiagonalGrid = value; } }
		internal bool oic { get { return this.IsCustom; } set { this.IsCustom = value; } }
		internal Sessions.TreeItem oif { get { return this.LastItem; } set { this.LastItem = value; } }
		internal int oil { get { return this.Order; } set { this.Order = value; } }

		/// <summary>The pivot cache the table reads.</summary>
		internal Spreadsheet.DataTable2 ogh { get { return this.Model; } }

		/// <summary>True once the table has been laid out from its cache (EnsureLoaded).</summary>
		internal bool isEvaluated { get { return this.IsLoaded; } }
		internal void Evaluate() { this.EnsureLoaded(); }

		// The data binder marks each table to refresh from its cache and repaints it.

		// Flags the painter tests under other names.
		internal bool IsColumnReadOnly() { return this.IsExpanded(); }
		internal bool IsEditable() { return this.IsEditMode(); }
		internal bool IsVisible() { return !this.IsHidden(); }

		// ---- captions ----

		/// <summary>The error caption: the text shown for error values when shown.</summary>
		internal void SetErrorText(string value) { this.SetSubtitle(value); }
		internal void SetShowErrors(bool value) { this.SetSubtitleVisible(value); }
		internal bool GetFlagB() { return this.IsSubtitleVisible(); }

		/// <summary>The missing caption: the text shown for empty cells when shown.</summary>
		internal void SetMissingText(string value) { this.SetTitle(value); }
		internal void SetShowMissing(bool value) { this.SetTitleVisible(value); }
		internal bool GetFlagC() { return this.IsTitleVisible(); }

		private string grandTotalCaption;
		private string rowHeaderCaption;
		private string columnHeaderCaption;
		private string tag;

		internal void SetGrandTotalCaption(string value) { this.grandTotalCaption = value; }
		internal void SetRowHeaderCaption(string value) { this.rowHeaderCaption = value; }
		internal void SetRowHeader(string value) { this.rowHeaderCaption = value; }
		internal void SetColumnHeaderCaption(string value) { this.columnHeaderCaption = value; }
		internal void SetColumnHeader(string value) { this.columnHeaderCaption = value; }
		internal void SetTag(string value) { this.tag = value; }

		// ---- style, theme and versions ----

		internal string StyleName;
		internal void SetTableStyle(string value) { this.StyleName = value; }
		internal bool HasCustomStyle;
		internal bool HasStyle;
		internal string ThemeName;
		internal string ThemeVersion;
		internal bool Initialized;

		/// <summary>The version of the program that last refreshed the table.</summary>
		internal int DisplayVersion;
		internal void SetRefreshVersion(int value) { this.DisplayVersion = value; }
		internal int MinVersion;
		internal int CreatedVersion;
		internal bool HasMinVersion;
		internal bool HasVersion;

		/// <summary>The raw XML of the items the reader keeps as they are, and their count.</summary>
		internal string RawData;
		internal string RawXml { get { return this.RawData; } }
		internal int RawDataVersion;
		internal int RawCount { get { return this.RawDataVersion; } }

		// ---- indents ----

		internal bool HasRowIndent;
		internal int RowIndent;
		internal bool HasColumnIndent;
		internal int ColumnIndent;
		internal bool UseFirstIndent { get { return this.HasRowIndent; } }
		internal int FirstIndent { get { return this.RowIndent; } }
		internal bool UseSecondIndent { get { return this.HasColumnIndent; } }
		internal int SecondIndent { get { return this.ColumnIndent; } }

		// ---- extension ----

		internal bool ExtensionEnabled;
		internal string ExtensionId;
		internal string ExtensionValueA;
		internal string ExtensionValueB;

		// ---- display options ----

		private bool allowDrag = true;
		private bool showCaptions = true;
		private bool showEmptyRows;
		private bool showEmptyColumns;
		private bool showDrill;
		private bool mergeLabels;
		private bool showTips = true;
		private bool printTitles;
		private bool repeatLabels;
		private bool useAutoFormat;
		private bool fieldList;
		private bool showHeaders = true;
		private bool showRowStripes;
		private bool showColumnStripes;
		private bool showLastColumn;
		private bool showFirstColumn;
		private bool showValues;
		private bool showItems = true;
		private bool showCalculated;
		private bool showProperties;
		private bool subtotals;
		private bool enableWizard = true;
		private bool enableDrill = true;
		private bool visualTotals = true;

		internal bool ShowDetails = true;
		internal bool ShowGrid;
		internal bool AutoFit = true;
		internal bool ShowTotals = true;
		internal bool ShowRowTotals;
		internal bool ShowColumnTotals;
		internal bool ShowGrandTotals;
		internal bool ShowRowHeaders;
		internal bool ShowColumnHeaders;
		internal bool HideDropdowns;
		internal bool OptionC;
		internal bool OptionD;
		internal bool OptionE;

		internal void SetAllowDrag(bool value) { this.allowDrag = value; }
		internal void SetShowCaptions(bool value) { this.showCaptions = value; }
		internal bool ShowsCaptions() { return this.showCaptions; }
		internal void SetShowEmpty(bool value) { this.showEmptyRows = value; this.showEmptyColumns = value; }
		internal void SetShowEmptyRows(bool value) { this.showEmptyRows = value; }
		internal void SetShowEmptyColumns(bool value) { this.showEmptyColumns = value; }
		internal void SetShowDrill(bool value) { this.showDrill = value; }
		internal void SetMergeLabels(bool value) { this.mergeLabels = value; }
		internal void SetShowTips(bool value) { this.showTips = value; }
		internal void SetShowTooltips(bool value) { this.showTips = value; }
		internal void SetPrintTitles(bool value) { this.printTitles = value; }
		internal void SetRepeatLabels(bool value) { this.repeatLabels = value; }
		internal void SetShowTotals(bool value) { this.ShowTotals = value; }
		internal void SetUseAutoFormat(bool value) { this.useAutoFormat = value; }
		internal void SetFieldList(bool value) { this.fieldList = value; }
		internal void SetShowHeaders(bool value) { this.showHeaders = value; }
		internal void SetShowFieldHeaders(bool value) { this.showHeaders = value; }
		internal bool HasRowCaptions { get { return this.showHeaders; } }
		internal bool HasDataCaption { get { return this.ShowColumnHeaders; } }
		internal void SetShowRowStripes(bool value) { this.showRowStripes = value; }
		internal void SetShowColumnStripes(bool value) { this.showColumnStripes = value; }
		internal void SetShowLastColumn(bool value) { this.showLastColumn = value; }
		internal void SetShowFirstColumn(bool value) { this.showFirstColumn = value; }
		internal void SetShowValues(bool value) { this.showValues = value; }
		internal void SetShowItems(bool value) { this.showItems = value; }
		internal void SetShowCalculated(bool value) { this.showCalculated = value; }
		internal void SetShowProperties(bool value) { this.showProperties = value; }
		internal void SetSubtotals(bool value) { this.subtotals = value; }
		internal void SetEnableWizard(bool value) { this.enableWizard = value; }
		internal void SetEnableDrill(bool value) { this.enableDrill = value; }
		internal void SetVisualTotals(bool value) { this.visualTotals = value; }

		// The XML export reads the options above in the order of its attributes; the letters
		// follow that order (B and C are the two caption switches above).
		internal bool GetFlagD() { return this.allowDrag; }
		internal bool GetFlagE() { return this.showCaptions; }
		internal bool GetFlagF() { return this.showEmptyRows; }
		internal bool GetFlagG() { return this.showDrill; }
		internal bool GetFlagH() { return this.mergeLabels; }
		internal bool GetFlagI() { return this.ShowDetails; }
		internal bool GetFlagJ() { return this.AutoFit; }
		internal bool GetFlagK() { return this.ShowTotals; }
		internal bool GetFlagL() { return this.showTips; }
		internal bool GetFlagM() { return this.ShowGrid; }
		internal bool GetFlagN() { return this.useAutoFormat; }
		internal bool GetFlagO() { return this.ShowRowTotals; }
		internal bool GetFlagP() { return this.ShowColumnTotals; }
		internal bool GetFlagQ() { return this.printTitles; }
		internal bool GetFlagR() { return this.showRowStripes; }
		internal bool GetFlagS() { return this.showColumnStripes; }
		internal bool GetFlagT() { return this.showLastColumn; }
		internal bool GetFlagU() { return this.showFirstColumn; }
		internal bool GetFlagV() { return this.fieldList; }
	}
}
