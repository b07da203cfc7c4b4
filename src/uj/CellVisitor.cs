using System.Collections;

namespace uj
{
	/// <summary>
	/// Streams the cells of the sheets being saved from a cell source outside the workbook
	/// (source) and numbers the styles and shared strings those cells bring with them. The first
	/// baseStyleCount styles and the first typ strings are the workbook's own; the styles in addedStyles and the
	/// strings in addedStrings follow them. Each new style is reported to vmethod_0.
	/// </summary>
	internal abstract class CellVisitor
	{
		/// <summary>
		/// The workbook being written; set by the first sheet OpenSheet is asked for.
		/// </summary>
		internal Runtime2.Workbook2 workbook;

		/// <summary>
		/// The source that supplies the rows and cells.
		/// </summary>
		internal mn.ConfigSection source;

		/// <summary>
		/// Default cell format of each column of the sheet being written.
		/// </summary>
		internal Tables5.ColumnStyleMap columnStyles;

		/// <summary>
		/// Number of entries in the workbook's shared string table when it was bound.
		/// </summary>
		internal int baseStringCount;

		/// <summary>
		/// Number of the workbook's cell styles when it was bound.
		/// </summary>
		internal int baseStyleCount;

		/// <summary>
		/// Strings added by the streamed cells, numbered from typ on.
		/// </summary>
		internal ArrayList addedStrings;

		/// <summary>
		/// Styles added by the streamed cells, numbered from baseStyleCount on.
		/// </summary>
		internal ArrayList addedStyles;

		/// <summary>
		/// Number of cell references to shared strings, the workbook's own and the added ones.
		/// </summary>
		internal uint stringReferenceCount;

		/// <summary>
		/// Index of each added plain string, for strings that are gathered once.
		/// </summary>
		private Hashtable stringIndexes;

		protected CellVisitor()
		{
			this.addedStrings = new ArrayList();
			this.addedStyles = new ArrayList();
			this.stringIndexes = new Hashtable();
		}

		protected CellVisitor(mn.ConfigSection section) : this()
		{
			this.source = section;
		}

		/// <summary>
		/// Receives each style added by a streamed cell with the index it is written under.
		/// </summary>
		internal abstract void OnStyleAdded(Formatting3.CellStyle style, int index);

		/// <summary>
		/// Binds the workbook of the sheet (once) and returns the cursor that walks the sheet's
		/// stored rows and cells in the order the source asks for them.
		/// </summary>
		internal bgj.CellSourceBase OpenSheet(Spreadsheet3.Sheet sheet)
		{
			Spreadsheet5.Worksheet2 worksheet = sheet.SheetData();
			Runtime2.Workbook2 workbook = worksheet.GetWorkbook();
			if (this.workbook != workbook)
			{
				this.workbook = workbook;
				this.baseStringCount = workbook.SharedStringTable.GetCount();
				this.stringReferenceCount = workbook.SharedStringTable.GetHeader();
				this.baseStyleCount = workbook.Styles().Count;
				this.addedStrings.Clear();
				this.addedStyles.Clear();
				this.stringIndexes.Clear();
				this.columnStyles = new Tables5.ColumnStyleMap(workbook.GetWorkbook());
			}
			this.columnStyles.SetSheet(sheet);
			return new CellNavigation.CellCursor(sheet, this);
		}

		/// <summary>
		/// The style at an index of the written numbering.
		/// </summary>
		internal Formatting3.CellStyle GetStyle(int index)
		{
			if (index < this.baseStyleCount)
			{
				return this.workbook.Styles().GetStyle(index);
			}
			return (Formatting3.CellStyle)this.addedStyles[index - this.baseStyleCount];
		}

		/// <summary>
		/// The written index of a style: an equal style of the workbook or one added before, or
		/// else a copy of it added at the end.
		/// </summary>
		internal int GetStyleIndex(Formatting3.CellStyle style)
		{
			Workbook.CellList styles = this.workbook.Styles();
			for (int i = 0; i < this.baseStyleCount; i++)
			{
				Formatting3.CellStyle existing = styles.GetStyle(i);
				if ((object)existing == (object)style || style.IsEquivalentTo(existing))
				{
					return i;
				}
			}
			for (int i = 0; i < this.addedStyles.Count; i++)
			{
				if (style.IsEquivalentTo((Formatting3.CellStyle)this.addedStyles[i]))
				{
					return this.baseStyleCount + i;
				}
			}
			Formatting3.CellStyle added = new Formatting3.CellStyle(this.workbook);
			added.CopyFrom(style);
			this.addedStyles.Add(added);
			int index = this.baseStyleCount + this.addedStyles.Count - 1;
			this.OnStyleAdded(added, index);
			return index;
		}

		/// <summary>
		/// The written index of a workbook style index: the workbook's first baseStyleCount styles keep
		/// theirs, a style added to the workbook later is numbered as an added style.
		/// </summary>
		internal int MapStyleIndex(int index)
		{
			if (index < this.baseStyleCount)
			{
				return index;
			}
			return this.GetStyleIndex(this.workbook.Styles().GetStyle(index));
		}

		/// <summary>
		/// The written index of a string the workbook added to its table after it was bound.
		/// </summary>
		internal int GetStringIndex(string text)
		{
			return this.GetStringIndex(text, true);
		}

		/// <summary>
		/// The written index of a streamed cell's text. A gathered string is written once and
		/// shared by every cell with the same text; any other is added for this cell alone.
		/// </summary>
		internal int GetStringIndex(string text, bool gather)
		{
			this.stringReferenceCount++;
			if (gather)
			{
				object known = this.stringIndexes[text];
				if (known != null)
				{
					return (int)known;
				}
			}
			int index = this.baseStringCount + this.addedStrings.Count;
			this.addedStrings.Add(text);
			if (gather)
			{
				this.stringIndexes[text] = index;
			}
			return index;
		}
	}
}
