using System.Collections;

namespace uj
{
	/// <summary>
	/// Streams the cells of the sheets being saved from a cell source outside the workbook
	/// (tyj) and numbers the styles and shared strings those cells bring with them. The first
	/// tyq styles and the first typ strings are the workbook's own; the styles in tyt and the
	/// strings in tys follow them. Each new style is reported to vmethod_0.
	/// </summary>
	internal abstract class CellVisitor
	{
		/// <summary>
		/// The workbook being written; set by the first sheet tyv is asked for.
		/// </summary>
		internal Runtime2.Workbook2 tyi;

		/// <summary>
		/// The source that supplies the rows and cells.
		/// </summary>
		internal mn.ConfigSection tyj;

		/// <summary>
		/// Default cell format of each column of the sheet being written.
		/// </summary>
		internal Tables5.ColumnStyleMap tyk;

		/// <summary>
		/// Number of entries in the workbook's shared string table when it was bound.
		/// </summary>
		internal int typ;

		/// <summary>
		/// Number of the workbook's cell styles when it was bound.
		/// </summary>
		internal int tyq;

		/// <summary>
		/// Strings added by the streamed cells, numbered from typ on.
		/// </summary>
		internal ArrayList tys;

		/// <summary>
		/// Styles added by the streamed cells, numbered from tyq on.
		/// </summary>
		internal ArrayList tyt;

		/// <summary>
		/// Number of cell references to shared strings, the workbook's own and the added ones.
		/// </summary>
		internal uint tyu;

		/// <summary>
		/// Index of each added plain string, for strings that are gathered once.
		/// </summary>
		private Hashtable stringIndexes;

		protected CellVisitor()
		{
			this.tys = new ArrayList();
			this.tyt = new ArrayList();
			this.stringIndexes = new Hashtable();
		}

		protected CellVisitor(mn.ConfigSection section) : this()
		{
			this.tyj = section;
		}

		/// <summary>
		/// Receives each style added by a streamed cell with the index it is written under.
		/// </summary>
		internal abstract void vmethod_0(Formatting3.CellStyle style, int index);

		/// <summary>
		/// Binds the workbook of the sheet (once) and returns the cursor that walks the sheet's
		/// stored rows and cells in the order the source asks for them.
		/// </summary>
		internal bgj.CellSourceBase tyv(Spreadsheet3.Sheet sheet)
		{
			Spreadsheet5.Worksheet2 worksheet = sheet.SheetData();
			Runtime2.Workbook2 workbook = worksheet.GetWorkbook();
			if (this.tyi != workbook)
			{
				this.tyi = workbook;
				this.typ = workbook.lbd.GetCount();
				this.tyu = workbook.lbd.GetHeader();
				this.tyq = workbook.Styles().Count;
				this.tys.Clear();
				this.tyt.Clear();
				this.stringIndexes.Clear();
				this.tyk = new Tables5.ColumnStyleMap(workbook.GetWorkbook());
			}
			this.tyk.quk(sheet);
			return new CellNavigation.CellCursor(sheet, this);
		}

		/// <summary>
		/// The style at an index of the written numbering.
		/// </summary>
		internal Formatting3.CellStyle tyw(int index)
		{
			if (index < this.tyq)
			{
				return this.tyi.Styles().GetStyle(index);
			}
			return (Formatting3.CellStyle)this.tyt[index - this.tyq];
		}

		/// <summary>
		/// The written index of a style: an equal style of the workbook or one added before, or
		/// else a copy of it added at the end.
		/// </summary>
		internal int tyx(Formatting3.CellStyle style)
		{
			Workbook.CellList styles = this.tyi.Styles();
			for (int i = 0; i < this.tyq; i++)
			{
				Formatting3.CellStyle existing = styles.GetStyle(i);
				if ((object)existing == (object)style || style.IsEquivalentTo(existing))
				{
					return i;
				}
			}
			for (int i = 0; i < this.tyt.Count; i++)
			{
				if (style.IsEquivalentTo((Formatting3.CellStyle)this.tyt[i]))
				{
					return this.tyq + i;
				}
			}
			Formatting3.CellStyle added = new Formatting3.CellStyle(this.tyi);
			added.CopyFrom(style);
			this.tyt.Add(added);
			int index = this.tyq + this.tyt.Count - 1;
			this.vmethod_0(added, index);
			return index;
		}

		/// <summary>
		/// The written index of a workbook style index: the workbook's first tyq styles keep
		/// theirs, a style added to the workbook later is numbered as an added style.
		/// </summary>
		internal int tyy(int index)
		{
			if (index < this.tyq)
			{
				return index;
			}
			return this.tyx(this.tyi.Styles().GetStyle(index));
		}

		/// <summary>
		/// The written index of a string the workbook added to its table after it was bound.
		/// </summary>
		internal int tza(string text)
		{
			return this.tzb(text, true);
		}

		/// <summary>
		/// The written index of a streamed cell's text. A gathered string is written once and
		/// shared by every cell with the same text; any other is added for this cell alone.
		/// </summary>
		internal int tzb(string text, bool gather)
		{
			this.tyu++;
			if (gather)
			{
				object known = this.stringIndexes[text];
				if (known != null)
				{
					return (int)known;
				}
			}
			int index = this.typ + this.tys.Count;
			this.tys.Add(text);
			if (gather)
			{
				this.stringIndexes[text] = index;
			}
			return index;
		}
	}
}
