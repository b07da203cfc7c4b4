using System.Collections;

namespace Owners {
	/// <summary>
	/// A table (list object) on a sheet: its cell area, its columns, its names and the options
	/// the table records carry. It belongs to the sheet's table list.
	/// </summary>
	public class ActionKey {
		private cdj.ConditionList owner;
		private int firstRow;
		private int firstColumn;
		private int lastRow;
		private int lastColumn;
		private Collections9.NamedItemCollection columns;
		private string name;
		private string displayName;
		private string comment;
		private string styleName;
		private string connectionName;
		private int id;
		private int kind;
		private int headerRowCount = 1;
		private int totalsRowCount;
		private int dataCellStyle;
		private bool totalsRowShown;
		private bool autoFilterShown;
		private bool hasHeaderRow = true;
		private bool published;
		private bool firstColumnStriped;
		private bool lastColumnStriped;
		private bool rowsStriped;
		private bool columnsStriped;
		private bool pending;
		private object sourceKind;
		private object listKind;
		private Spreadsheet2.Range2 filterRange;
		private Hashtable parameters;

		/// <summary>
		/// Values of the table record kept for writing it back.
		/// </summary>
		internal int[] wah = new int[6];

		/// <summary>
		/// Relationship id of the table's part, set when the part is written.
		/// </summary>
		internal string vzm;


		internal ActionKey(cdj.ConditionList owner) {
			this.owner = owner;
			columns = new Collections9.NamedItemCollection(this);
		}

		/// <summary>
		/// The sheet's table list this table is in.
		/// </summary>
		internal cdj.ConditionList GetOwner() => owner;

		// ---- area ----

		internal void SetFirstRow(int value) {
			firstRow = value;
		}

		internal void SetFirstColumn(int value) {
			firstColumn = value;
		}

		internal void SetLastRow(int value) {
			lastRow = value;
		}

		internal void SetLastColumn(int value) {
			lastColumn = value;
		}

		internal int FirstRow() => firstRow;

		internal int GetFirstRow() => firstRow;

		internal int FirstColumn() => firstColumn;

		internal int GetFirstColumn() => firstColumn;

		internal int LastRow() => lastRow;

		internal int GetLastRow() => lastRow;

		internal int LastColumn() => lastColumn;

		internal int GetLastColumn() => lastColumn;

		/// <summary>
		/// The table's cells as a range of its sheet.
		/// </summary>
		internal Ranges2.Range2 GetRange() =>
			owner.GetSheet().SheetData().CreateRange(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1);

		/// <summary>
		/// Recomputes the column names from the header row when the table has one.
		/// </summary>
		internal void UpdateColumnNames() {
			if (!hasHeaderRow)
				return;
			Spreadsheet5.Worksheet2 cells = owner.GetSheet().SheetData();
			for (int i = 0; i < columns.Count; i++) {
				Documents.SheetItem item = columns.GetItem(i);
				Evaluation2.Cell cell = cells.ResolveCell(firstRow, firstColumn + i, false);
				string text = cell.GetFormattedText();
				if (text != null && text != "")
					item.SetName(text);
			}
		}

		// ---- columns ----

		internal Collections9.NamedItemCollection GetItems() => columns;

		internal void SetItems(Collections9.NamedItemCollection value) {
			columns = value;
		}

		// ---- names ----

		internal string GetName() => name;

		internal void SetName(string value) {
			name = value;
			if (displayName == null)
				displayName = value;
		}

		internal string GetDisplayName() => displayName ?? name;

		internal void SetComment(string value) {
			comment = value;
		}

		internal void SetStyleName(string value) {
			styleName = value;
		}

		internal void SetConnectionName(string value) {
			connectionName = value;
		}

		internal string GetConnectionName() => connectionName;

		internal void SetId(int value) {
			id = value;
		}

		internal int GetId() => id;

		internal string GetStyleName() => styleName;

		internal void SetKind(int value) {
			kind = value;
		}

		internal void SetSourceKind(object value) {
			sourceKind = value;
		}

		internal void SetListKind(object value) {
			listKind = value;
		}

		internal object GetListKind() => listKind;

		internal int GetKind() => kind;

		/// <summary>
		/// The comment of the table (the text SetComment sets).
		/// </summary>
		internal string GetComment() => comment;

		internal Hashtable Parameters => parameters ?? (parameters = new Hashtable());

		/// <summary>
		/// The relationships of the table's part (by id): the same table as Parameters.
		/// </summary>
		internal Hashtable vzl {
			get { return Parameters; }
			set { parameters = value; }
		}

		// ---- options ----

		/// <summary>
		/// Number of header rows above the data (0 or 1).
		/// </summary>
		internal int GetHeaderRowCount() => hasHeaderRow ? headerRowCount : 0;

		internal void SetHeaderRowCount(int value) {
			headerRowCount = value;
			hasHeaderRow = value > 0;
		}

		internal void SetTotalsRowCount(int value) {
			totalsRowCount = value;
		}

		internal int GetTotalsRowCount() => totalsRowCount;

		/// <summary>
		/// True when the table shows a totals row below its data.
		/// </summary>
		internal bool IsTotalsRowShown() => totalsRowShown || totalsRowCount > 0;

		internal void SetTotalsRowShown(bool value) {
			totalsRowShown = value;
		}

		internal void SetAutoFilterShown(bool value) {
			autoFilterShown = value;
		}

		internal bool IsAutoFilterShown() => autoFilterShown;

		internal void SetPublished(bool value) {
			published = value;
		}

		internal bool IsPublished() => published;

		internal void SetPending(bool value) {
			pending = value;
		}

		/// <summary>
		/// True when the header row is shown, so that the column names live in the cells.
		/// </summary>
		internal bool HasHeaderRow() => hasHeaderRow;

		/// <summary>
		/// True when the data cells take the table's cell style.
		/// </summary>
		internal bool HasDataCellStyle() => dataCellStyle != 0 || styleName != null;

		internal bool IsPending() => pending;

		internal void SetFirstColumnStriped(bool value) {
			firstColumnStriped = value;
		}

		internal void SetLastColumnStriped(bool value) {
			lastColumnStriped = value;
		}

		internal void SetRowsStriped(bool value) {
			rowsStriped = value;
		}

		internal void SetColumnsStriped(bool value) {
			columnsStriped = value;
		}

		internal bool IsFirstColumnStriped() => firstColumnStriped;

		internal bool IsLastColumnStriped() => lastColumnStriped;

		internal bool AreRowsStriped() => rowsStriped;

		internal bool AreColumnsStriped() => columnsStriped;

		/// <summary>
		/// The auto filter of the table, created on first use.
		/// </summary>
		internal Spreadsheet2.Range2 GetFilterRange() {
			if (filterRange == null)
				filterRange = new Spreadsheet2.Range2(owner.GetSheet(), this);
			return filterRange;
		}

		/// <summary>
		/// Copies every setting of source, its columns too, into this table (kept in its own list).
		/// </summary>
		internal void CopyFrom(ActionKey source) {
			firstRow = source.firstRow;
			firstColumn = source.firstColumn;
			lastRow = source.lastRow;
			lastColumn = source.lastColumn;
			columns = new Collections9.NamedItemCollection(this);
			columns.CopyFrom(source.columns);
			name = source.name;
			displayName = source.displayName;
			comment = source.comment;
			styleName = source.styleName;
			connectionName = source.connectionName;
			id = source.id;
			kind = source.kind;
			headerRowCount = source.headerRowCount;
			totalsRowCount = source.totalsRowCount;
			dataCellStyle = source.dataCellStyle;
			totalsRowShown = source.totalsRowShown;
			autoFilterShown = source.autoFilterShown;
			hasHeaderRow = source.hasHeaderRow;
			published = source.published;
			firstColumnStriped = source.firstColumnStriped;
			lastColumnStriped = source.lastColumnStriped;
			rowsStriped = source.rowsStriped;
			columnsStriped = source.columnsStriped;
			pending = source.pending;
			sourceKind = source.sourceKind;
			listKind = source.listKind;
			parameters = source.parameters == null ? null : (Hashtable)source.parameters.Clone();
			wah = (int[])source.wah.Clone();
			vzm = source.vzm;
			filterRange = null;
		}
	}
}
